/*
 * Activates the GameObjects in processList one at a time and assigns this controller to each one's
 * ProcessPoint. That point's OnProcessEnd report advances processNumber and activates the next
 * entry. After the last entry reports, the object can deactivate itself 0.1 seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProcessController : MonoBehaviour {
    public List<GameObject> processList;
    [SerializeField]
    int processNumber;
    public bool deactivateSelfWhenProcessEnd;

    // Use this for initialization
    void Start () {
        GenerateProcess();
    }
	
	public void OnProcessEnd(ProcessPoint pp) {
        Debug.Log(pp.name + " end.");
        processNumber++;
        if (processNumber < processList.Count)
        {
            GenerateProcess();
        }
        else if (processNumber == processList.Count)
        {
            //Get End;
            Debug.Log(name + " : All Process have been end." + processNumber);

            if (deactivateSelfWhenProcessEnd)
            {
                Invoke("ProcessEndAux",0.1f);
            }
        }
	}
    void ProcessEndAux()
    {
        gameObject.SetActive(false);
    }
    void GenerateProcess()
    {
        // A missing entry is not activated, so nothing reports its end and the sequence stops
        // there.
        if (!processList[processNumber])
        {
            return;
        }

        processList[processNumber].SetActive(true);
        processList[processNumber].GetComponent<ProcessPoint>().processController = this;
    }
}
