/*
 * Checks the main menu without playing a level: the level tabs against a rewritten save, a key
 * sequence typed through Program.Run, and the audio manager's volumes and its ATC queue.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void LevelMenuShowsTheSaveAndSendsTheGlobalLevelNumber()
    {
        Assert.Contains("LevelA [locked]", Shown());
        // Each level is written at index id - 1. Id 4 shows as tab 2's LevelA, titled Level 2A,
        // with score 1500, two gold stars and one grey star.
        RestartWithSaved(new LevelData { id = 1, stars = 3, score = 2000, completed = true },
            new LevelData { id = 4, stars = 2, score = 1500, completed = true });
        Assert.Contains("Star3 (GoldStar)", Shown());
        Program.Run(Main, "click Level2Tab");
        string shown = Shown();
        Assert.Contains("Title: \"Level 2A\"", shown);
        Assert.Contains("LevelA [button]", shown);
        Assert.Contains("Score: \"1500\"", shown);
        Assert.Contains("Star2 (GoldStar)\n      Star3 (GreyStar)", shown);
        Assert.Contains("LevelB [locked]", shown);

        // Clicking tab 2's LevelA sends global level 4, so level 4 is defined first to give that
        // load a scene.
        Levels.Define(4);
        Program.Run(Main, "click LevelA");
        Assert.Equal(4, Main.LevelManager._CurrentLevel);
        Assert.NotEqual(GameState.Menu, Main.GameManager.State);

        // A save from a build of seven levels, with 3A passed, locks level 3 whole.
        RestartWithSave(save =>
        {
            // Index 6 is id 7, which is 3A. Cutting the array to seven entries makes the save
            // shorter than the menu's levels.
            save.levels[6] = new LevelData { id = 7, stars = 1, score = 900, completed = true };
            save.levels = save.levels.Take(7).ToArray();
        });
        Program.Run(Main, "click Level3Tab");
        Assert.Contains("Title: \"Level 3A\"", shown = Shown());
        Assert.Contains("LevelA [locked]", shown);
    }

    [Fact]
    public void KonamiCodePrintsOnlyWhenTypedInOrder()
    {
        string typedInOrder = Printed(() =>
        {
            foreach (var key in "up up down down left right left right b a".Split(' ')) Program.Run(Main, "key " + key);
        });
        string typedWrong = Printed(() =>
        {
            // One extra key in the middle means nothing is printed at all, even though the rest of
            // the sequence follows.
            foreach (var key in "up up down x down left right left right b a".Split(' ')) Program.Run(Main, "key " + key);
        });
        Assert.Contains("KONAMI", typedInOrder);
        Assert.Equal("", typedWrong);
    }

    [Fact]
    public void SoundVolumesFollowTheMasterMuteOutsidePlayAndAtcCallsPlayInTurn()
    {
        var audio = Main.AudioManager;
        Assert.True(audio.plane.mute);
        audio.masterVol = 0.5f;
        audio.SetSoundLevel();
        Assert.Equal(0.25f, audio.music.volume, 3);
        // Master at 0.5 is expected to give music 0.25 and effects 0.4.
        Assert.Equal(0.4f, audio.effects.volume, 3);

        var first = new AudioClip("first", 0.5f);
        var second = new AudioClip("second", 0.5f);
        // Both calls come in the same frame, so the second waits its turn. The first clip lasts
        // 0.5 s: it is still current 0.3 s later and has been replaced by the second after 0.6 s.
        audio.PlaySound(AudioType.ATC, first);
        audio.PlaySound(AudioType.ATC, second);
        Engine.Step();
        Assert.Same(first, audio.atc.clip);
        Engine.Wait(0.3f);
        Assert.Same(first, audio.atc.clip);
        Engine.Wait(0.3f);
        Assert.Same(second, audio.atc.clip);
        Assert.True(audio.atc.isPlaying);
    }
}
