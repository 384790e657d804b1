/*
 * Plays level 3A's spelling game and a 3D matching piece with the mouse, as a player would. The
 * first test loads the canvas built by Match as level 7's content. It spells six words by dragging
 * icons onto the slots in answer order, and checks scores, bonuses, a miss, the level end and the
 * saved stars. The second test puts two pieces and two trigger slots in the scene, then drags a
 * piece onto the wrong slot and then onto the right one.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class MatchTests : GameTest
{
    [Fact]
    public void SixPhoneticWordsSpelledByDraggingIconsCompleteLevelThreeA()
    {
        Match match = null;
        Levels.Define(7, content: () => match = new Match());
        Assert.True(Levels.Play(Main, 7));
        Engine.Step();
        Assert.NotNull(GameObject.Find("MatchGame"));
        Assert.NotNull(GameObject.Find("MatchingBG"));
        Program.Click("HelpButton");
        Assert.NotNull(GameObject.Find("HelpText"));
        Program.Click("HelpButton");
        var game = match.Game;
        for (int word = 1; word <= 6; word++)
        {
            // The word being asked is currAnswer up to its first None.
            var letters = game.currAnswer.TakeWhile(l => l != MatchGame.Alphabet.None).ToList();
            int score = Main.LevelManager.CurrentScore;
            if (word == 3)
            {
                // On the third word, one wrong icon is dropped on the first slot before spelling.
                // That slot's circle turns red and the miss count reads 1.
                var wrong = match.Icons.First(i => i.activeSelf && i.GetComponent<MatchCharacter>().letter != letters[0]);
                Match.Drag(wrong.transform.position, match.Slots[0].transform.position);
                Assert.Equal(Color.red, match.Slots[0].transform.Find("Circle").GetComponent<UnityEngine.UI.Image>().color);
                Assert.Equal("1", GameObject.Find("Missed").GetComponent<TMP_Text>().text);
            }
            for (int i = 0; i < letters.Count; i++)
            {
                // Icons is indexed by Alphabet value, so the icon for the i-th letter is
                // Icons[(int)letter], and it goes onto slot i.
                var icon = match.Icons[(int)letters[i]];
                Match.Drag(icon.transform.position, match.Slots[i].transform.position);
                if (word == 1 && i == 0) Assert.Same(match.Sounds[(int)letters[0]], Main.AudioManager.effects.clip);
            }
            Assert.NotNull(GameObject.Find("NextPanel"));
            // Each word scores 1000 and the bonus shown for it.
            string body = GameObject.Find("Body").GetComponent<TMP_Text>().text;
            // From the third word on, the body's first line reads "Bonus Points: N". For example,
            // "Bonus Points: 4600" gives a bonus of 4600 and an expected score rise of 5600. The
            // cap is 4800 on the word with a miss and 5000 otherwise.
            int bonus = word >= 3 ? int.Parse(body.Split('\n')[0].Replace("Bonus Points: ", "")) : 0;
            if (word >= 3) Assert.InRange(bonus, 4000, word == 3 ? 4800 : 5000);
            Assert.Equal(score + 1000 + bonus, Main.LevelManager.CurrentScore);
            // The score text catches up within 10 seconds, reading 1000 after word one and 2000
            // after word two.
            if (word <= 2) Assert.True(Engine.StepUntil(() => GameObject.Find("ScoreText").GetComponent<TMP_Text>().text == word * 1000 + "", 10));
            var tenLetters = game.lstWords.FirstOrDefault(w => !w.Contains(MatchGame.Alphabet.None));
            // If lstWords holds a word with no None, after the fourth word the list becomes that
            // word followed by two shorter ones. The words left to draw then include one that
            // fills all ten slots.
            if (word == 4 && tenLetters != null)
            {
                var shorter = game.lstWords.Where(w => w.Contains(MatchGame.Alphabet.None)).Take(2).ToList();
                game.lstWords.Clear();
                game.lstWords.Add(tenLetters);
                game.lstWords.AddRange(shorter);
            }
            Program.Click("Next");
        }
        Assert.Equal(GameState.LevelCompleted, Main.GameManager.State);
        string shown = Shown();
        Assert.Contains("Badge3 (BadgeScoring)", shown);
        Assert.Contains("NextButton [button]", shown);
        Assert.DoesNotContain("MatchingBG", shown);
        // Level 7 is stored at index 6, because ids are one-based.
        Assert.Equal((true, 3), (Main.SaveManager.saveFile.levels[6].completed, Main.SaveManager.saveFile.levels[6].stars));
    }

    [Fact]
    public void AMatchPieceDroppedOnItsSlotSnapsAndLocksItsKind_OnAWrongSlotItGoesHome()
    {
        MatchPiece piece = null;
        GameObject other = null, right = null, wrong = null;
        // The clip is kept in a variable so that the one-shot list can be checked for this same
        // clip.
        var pickup = new AudioClip("Pickup", 0.3f);
        // A slot is a trigger box tagged with its kind. Its MatchBG renderer shows a right or
        // wrong drop by colour.
        GameObject Slot(string tag, Vector3 at)
        {
            var slot = Kit.Node(tag);
            slot.tag = tag;
            slot.transform.position = at;
            Kit.Add<BoxCollider>(slot, ("isTrigger", true), ("size", new Vector3(12, 30, 12)));
            Kit.Node("MatchBG", slot.transform).AddComponent<MeshRenderer>();
            return slot;
        }
        MatchPiece Piece(string name, Vector3 at)
        {
            var go = Kit.Node(name);
            go.tag = "LegMatchPiece";
            go.transform.position = at;
            Kit.Add<BoxCollider>(go, ("size", new Vector3(10, 2, 10)));
            Kit.Node("Label", go.transform);
            return Kit.Add<MatchPiece>(go, ("_AudioSource", go.AddComponent<AudioSource>()), ("_pickupClip", pickup), ("_dropClip", new AudioClip("Drop", 0.3f)));
        }
        Engine.Build(() =>
        {
            piece = Piece("Upwind", new Vector3(0, 10, 0));
            other = Piece("Downwind", new Vector3(40, 10, 0)).gameObject;
            right = Slot("LegMatchSlot", new Vector3(0, 0, 60));
            wrong = Slot("BaseMatchSlot", new Vector3(-60, 0, 60));
        });
        Engine.Step();
        Vector3 Screen(GameObject go) => Main.MainCamera.WorldToScreenPoint(go.transform.position);
        Vector3 home = piece.transform.position;

        // Pressing and holding for two frames picks the piece up: the pickup clip plays and the
        // label moves off its origin. Releasing without a move drops it in place.
        Input.SetMousePosition(Screen(piece.gameObject));
        Input.SetMouseButton(0, true);
        Engine.Step(2);
        Assert.Contains(pickup, piece.GetComponent<AudioSource>().oneShots);
        Assert.NotEqual(Vector3.zero, piece.transform.Find("Label").localPosition);
        Input.SetMouseButton(0, false);
        Engine.Step();

        Match.Drag(Screen(piece.gameObject), Screen(wrong));
        // Colours are compared as their rounded string forms, so an alpha of 0.1 matches without
        // exact float equality. A drop on the other kind's slot tints that slot red and sends the
        // piece back home.
        Assert.Equal(new Color(1, 0, 0, 0.1f).ToString(), wrong.transform.Find("MatchBG").GetComponent<MeshRenderer>().material.color.ToString());
        Assert.Equal(home, piece.transform.position);

        // Released 3 pixels off the slot's centre, the piece still lands exactly on the slot's
        // position.
        Match.Drag(Screen(piece.gameObject), Screen(right) + new Vector3(3, 0, 0));
        Assert.Equal(right.transform.position, piece.transform.position);
        // One frame later the slot is green, the other piece of the same tag can no longer be hit,
        // and the label is back at zero.
        Engine.Step();
        Assert.Equal(new Color(0, 1, 0, 0.1f).ToString(), right.transform.Find("MatchBG").GetComponent<MeshRenderer>().material.color.ToString());
        Assert.False(other.GetComponent<Collider>().enabled);
        Assert.Equal(Vector3.zero, piece.transform.Find("Label").localPosition);
    }
}
