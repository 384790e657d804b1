/*
 * Builds in the running scene the UI objects that MatchGame and MatchCanvas3a read, then hands
 * them to the game by field name through Kit.Set. Icons, Slots and Sounds keep what tests need
 * afterwards, indexed so that Icons[i] and Sounds[i] belong to the letter (MatchGame.Alphabet)i.
 * Drag plays a press, a move and a release over three frames, and tests move every piece this way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Level 3A's canvas as its scene holds it: MatchCanvas3a, the MatchGame with its 26 icons and
/// spots, ten answer slots (Enter1..Enter10) with their holders and circles, the letters, panels and
/// texts, and a GraphicRaycaster; and the player's hand dragging with the mouse.
/// </summary>
public class Match
{
    public MatchGame Game;
    public readonly List<GameObject> Icons = new List<GameObject>();
    public readonly List<GameObject> Slots = new List<GameObject>();
    public readonly List<AudioClip> Sounds = new List<AudioClip>();

    public Match()
    {
        var canvas = Ui("MatchCanvas", null, true, 0, 0);
        var rect = (RectTransform)canvas.transform;
        rect.anchorMin = Vector2.zero;
        // Anchors stretch from 0 to 1, so the canvas covers the whole screen.
        rect.anchorMax = Vector2.one;
        var raycaster = canvas.AddComponent<GraphicRaycaster>();
        var game = Ui("MatchGame", canvas.transform, false, 1920, 1080);
        var help = Ui("Help", canvas.transform, false);
        var helpButton = Button(canvas.transform, "HelpButton", null, "?", false);
        Add<MatchCanvas3a>(canvas, ("matchGame", game), ("helpPanel", help), ("helpButton", helpButton.gameObject));
        var board = Ui("Board", game.transform);
        var answers = Ui("Answers", board.transform, y: 200);
        var icons = Ui("Icons", board.transform, y: -300);
        var fields = new List<(string, object)>();
        var holders = new List<GameObject>();
        var letters = new List<GameObject>();
        var circles = new List<GameObject>();
        for (int i = 1; i <= 10; i++)
        {
            // Ten slots are placed 70 apart by i * 70. Each gets an Image that the raycaster can
            // hit. Its Circle has raycastTarget off, so a drop over the circle still lands on the
            // slot.
            var slot = Ui("Enter" + i, answers.transform, true, 60, 60, i * 70);
            slot.layer = 10;
            slot.AddComponent<Image>();
            holders.Add(Ui("Holder", slot.transform, true, 60, 60));
            var circle = Image(slot.transform, "Circle");
            circle.raycastTarget = false;
            circles.Add(circle.gameObject);
            Slots.Add(slot);
            var letter = Ui("Letter" + i, answers.transform, true, 60, 30, i * 70, 60);
            letters.Add(letter);
            fields.Add(("Letter" + i, Text(letter.transform, "Text")));
        }
        var spots = new List<GameObject>();
        for (int i = 0; i < 26; i++)
        {
            // Spots and icons share the positions -875 + 70i, from -875 for A to 875 for Z, so the
            // row is centred.
            spots.Add(Ui("Spot" + i, icons.transform, true, 60, 60, -875 + 70 * i));
            var icon = Ui("Icon" + (char)('A' + i), icons.transform, true, 60, 60, -875 + 70 * i);
            icon.layer = 9;
            icon.AddComponent<Image>();
            Add<MatchCharacter>(icon, ("letter", (MatchGame.Alphabet)i), ("Draggable", true));
            // The word label ignores raycasts, so a press over it hits the icon's own Image.
            Text(icon.transform, "Word", ((MatchGame.Alphabet)i).ToString()).raycastTarget = false;
            Icons.Add(icon);
            Sounds.Add(new AudioClip("Letter" + (char)('A' + i), 0.5f));
        }
        var stats = Ui("Stats", game.transform);
        var next = Ui("NextPanel", game.transform);
        // The game component is added only once every object it references exists. The Next and
        // help buttons are wired right after, because their listeners need this instance.
        Game = game.AddComponent<MatchGame>();
        Button(next.transform, "Next", Game.btnNextClick, "Next");
        helpButton.onClick.AddListener(Game.SwitchPanel);
        fields.AddRange(new (string, object)[] { ("goGame", board), ("goHelp", Ui("HelpText", game.transform)), ("txtHelp", helpButton.GetComponentInChildren<TMPro.TMP_Text>()),
            ("Holders", holders), ("goLetters", letters), ("goAnswers", Slots), ("goCircles", circles), ("goStats", stats),
            ("txtMissed", Text(stats.transform, "Missed")), ("txtTimer", Text(stats.transform, "Timer")), ("goNextPanel", next),
            ("txtBody", Text(next.transform, "Body")), ("Characters", Icons), ("Letters", letters), ("Spots", spots),
            ("Sounds", Sounds), ("gr", raycaster), ("TempHolder", Ui("TempHolder", game.transform)) });
        // Kit.Set assigns each pair to the MatchGame field of that name. The pairs mix single
        // objects with lists such as Holders, goAnswers and Characters.
        Set(Game, fields.ToArray());
    }

    /// <summary>The player presses the mouse at one point, moves it to the other and lets go.</summary>
    public static void Drag(Vector3 from, Vector3 to)
    {
        // Each step runs one frame, so game code sees the press, the move and the release in
        // separate frames. Holding the button across two positions is what makes it a drag.
        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMousePosition(to);
        Engine.Step();
        Input.SetMouseButton(0, false);
        Engine.Step();
    }
}
