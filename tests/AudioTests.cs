/*
 * Tests the engine's Audio wrapper over XACT on the shared game thread. StartAudio prepares a
 * fresh Audio with the Tests wave bank and sound bank. Each test then drives cues or category
 * volumes through public calls and checks the outcome. PlayingCue reads the private _cues
 * dictionary by reflection, so a test can see the state of the Cue that PlayCue created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace LumenLiquid.Tests
{
    using Path = System.IO.Path;

    public class AudioTests
    {
        /// <summary>
        /// Copies the XACT files of ../shared/xact beside the test assembly (MonoGame opens them
        /// relative to it) and starts Audio on them with a category the engine does not know.
        /// </summary>
        private static Audio.Audio StartAudio()
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Xact");
            Directory.CreateDirectory(folder);
            // The shared/xact folder sits five levels above the build output.
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "../../../../../shared/xact")))
            {
                // A wave bank keeps its file open, so a file already copied stays as it is.
                var target = Path.Combine(folder, Path.GetFileName(file));
                if (!File.Exists(target)) File.Copy(file, target);
            }
            var audio = new Audio.Audio();
            audio.Init("Xact/Tests.xgs", new List<string> {"Global", "Default", "Music", "Unknown"});
            audio.AddWaveBank("Tests");
            audio.AddSoundBank("Tests");
            return audio;
        }

        private static Cue PlayingCue(Audio.Audio audio, string name)
        {
            // A name that never played has no entry in the dictionary, so the indexer throws
            // KeyNotFoundException.
            var cues = (Dictionary<string, Cue>) typeof(Audio.Audio).GetField("_cues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(audio);
            return cues[name];
        }

        [Fact]
        public void CuesPlayPauseResumeAndStop()
        {
            // MonoGame calls stay on the one thread that GameThread owns. An assertion that fails
            // there is rethrown here by Run.
            GameThread.Run(() =>
            {
                var audio = StartAudio();
                audio.PlayCue("Tests", "rock_loop_stereo");
                var cue = PlayingCue(audio, "rock_loop_stereo");
                Assert.True(cue.IsPlaying);
                audio.Pause("rock_loop_stereo");
                Assert.True(cue.IsPaused);
                audio.ResumeAll();
                Assert.False(cue.IsPaused);
                // While its cue is still held, the Tests sound bank is not removed, and the call
                // reports false.
                Assert.False(audio.RemoveSoundBank("Tests"));

                audio.Stop("rock_loop_stereo");
                Assert.True(cue.IsStopped);
                // This overload plays the cue positioned in 3D. A new AudioListener and a new
                // AudioEmitter both sit at the origin.
                audio.PlayCue("Tests", "bark_mono", new AudioListener(), new AudioEmitter());
                Assert.True(PlayingCue(audio, "bark_mono").IsPlaying);
                // StopAll leaves no cue playing on the shared game thread for the next test.
                audio.StopAll();
            });
        }

        [Fact]
        public void VolumeIsKeptPerCategory()
        {
            GameThread.Run(() =>
            {
                var audio = StartAudio();
                // A known category starts at full volume, 1.
                Assert.Equal(1, audio.GetVolume("Music"));
                audio.SetVolume("Music", 0.5f);
                // 3 lies outside the accepted range, so the call leaves the earlier 0.5 in place.
                audio.SetVolume("Music", 3);
                Assert.Equal(0.5f, audio.GetVolume("Music"));
                // Unknown was named in Init but is not known to the engine: SetVolume ignores it
                // and GetVolume returns 0.
                audio.SetVolume("Unknown", 0.5f);
                Assert.Equal(0, audio.GetVolume("Unknown"));
            });
        }
    }
}
