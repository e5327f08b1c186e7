// The example: does the host's part of Unity. It builds one stage in code, runs its frames with
// scripted input, and prints once a second what the game's scripts computed.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "example-playerprefs.txt");
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(1);
        Host.Reset("Stage");
        BattleController battle = Stage.Build();
        Input.SetButton("Fire1", true);
        for (int second = 1; second <= 10; second++)
        {
            Input.SetAxis("Horizontal", second % 4 < 2 ? 1 : -1);
            Input.SetButton("Fire2", second == 5);
            Host.Run(1);
            Player p = Player.current;
            Console.WriteLine("{0,2}s  {1}  {2}  {3}  HP : {4}  {5}  Enemies left : {6}  Player x : {7:F1}",
                second, battle.scoreText.text, battle.comboCountText.text, "Chance : " + (p ? p.chance : 0),
                p ? p.hp : 0, battle.specialText.text == "" ? "Special : " + (p ? p.bomb : 0) : battle.specialText.text,
                Enemy.GetAllEnemy().Count, p ? p.transform.position.x : 0);
        }
    }
}
