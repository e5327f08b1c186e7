/*
 * Splits content into lines in Start, then shows them one at a time in a Text every gap seconds.
 * After the last line it hides the Text, or wraps to the first line when loop is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PassageReader : MonoBehaviour {

    [TextArea]
    public string content;
    public List<string> sentences;
    public Text text;
    public bool loop;
    public float gap = 3f;
    public bool beginOnEnable = true;
    int n;

    private void Start()
    {
        int lastPoint = 0;
        for (int i = 0; i < content.Length; i++)
        {
            // Each piece keeps its trailing newline, and the final character closes the last
            // piece. For example, a, newline, b yields "a" plus newline, and "b".
            if(content[i] == '\n' || i == content.Length - 1)
            {
                sentences.Add(content.Substring(lastPoint, i - lastPoint + 1));
                lastPoint = i + 1;
            }
        }
        if (beginOnEnable)
            Begin();
    }

    void Begin()
    {
        n = 0;
        StartCoroutine(BeginAux());
    }

    IEnumerator BeginAux()
    {
        while (enabled)
        {
            text.text = sentences[n];
            n++;
            yield return new WaitForSeconds(gap);
            // The end check follows the wait, so the last line stays visible for a full gap.
            if(n == sentences.Count && !loop)
            {
                text.enabled = false;
                break;
            }
            else if (n == sentences.Count && loop)
            {
                n = 0;
            }
        }
    }
}
