// The start: does the engine's part. It opens the title scene, reads one command a line from
// standard input (see README.md), runs the frames and prints a status line after each wait.
using System;
using System.Globalization;
using UnityEngine;

Engine.buildScene = Scenes.Build;
Engine.LoadScene("TitleScreen");
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (words.Length > 0 ? words[0] : "")
    {
        case "button":
            Scenes.Click(words[1]);
            break;
        case "axis":
            Input.SetAxis(string.Join(" ", words[1..^1]), float.Parse(words[^1], CultureInfo.InvariantCulture));
            break;
        case "key":
            Input.Press(Enum.Parse<KeyCode>(words[1]));
            break;
        case "click":
            Input.Press(KeyCode.Mouse0);
            break;
        case "wait":
            Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            Console.WriteLine(Scenes.Status());
            break;
    }
}
