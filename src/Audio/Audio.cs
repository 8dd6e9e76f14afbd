/*
 * Wraps an XNA AudioEngine: Init loads the engine from a project file and looks up the named
 * categories, the Add methods load bank files from the same directory, and PlayCue fetches cues
 * from a named sound bank and keeps them by cue name for Stop, Pause and Resume. Init must run
 * first, since banks and categories come from its engine.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Audio;

namespace LumenLiquid.Audio {
    public class Audio {
        public struct AudioData {
            public string Soundbank;
            public string CueName;
        }
        private AudioEngine _audioEngine;
        private string _root = "";

        private readonly Dictionary<string, SoundBank> _soundbank = new Dictionary<string, SoundBank>();
        private readonly Dictionary<string, WaveBank> _wavebank = new Dictionary<string, WaveBank>();
        /// <summary>
        /// Keyed by cue name alone, so the same cue name played from two sound banks shares one
        /// entry.
        /// </summary>
        private readonly Dictionary<string, Cue> _cues = new Dictionary<string, Cue>();

        private readonly Dictionary<string, AudioCategory> _category = new Dictionary<string, AudioCategory>();
        // AudioCategory has no volume getter, so the volumes set through SetVolume are kept here.
        private readonly Dictionary<string, float> _volume = new Dictionary<string, float>();


        public void Init(string projectpath, List<string> categories) {
            // Removing the file name leaves its directory, e.g. "Content/Audio/game.xgs" gives
            // "Content/Audio/", so AddSoundBank("sfx") then opens "Content/Audio/sfx.xsb".
            _root = projectpath.Replace(System.IO.Path.GetFileName(projectpath), "");
            _audioEngine = new AudioEngine(projectpath);
            for (int i = 0; i < categories.Count(); i++) {
                // A category the engine can't provide, or a repeated name that Add rejects, is
                // skipped and later counts as unknown to GetVolume and SetVolume.
                try {
                    _category.Add(categories[i], _audioEngine.GetCategory(categories[i]));
                } catch { }
            }
        }

        public void AddSoundBank(string soundbankname) {
            _soundbank.Add(soundbankname, new SoundBank(_audioEngine, _root + soundbankname + ".xsb"));
        }

        public void AddWaveBank(string wavebankname) {
            _wavebank.Add(wavebankname, new WaveBank(_audioEngine, _root + wavebankname + ".xwb"));
        }

        /// <summary>
        /// Returns false only when the bank is in use. An unknown name counts as removed. A removed
        /// sound bank is disposed.
        /// </summary>
        public bool RemoveSoundBank(string soundbankname) {
            if (_soundbank.ContainsKey(soundbankname)) {
                if (_soundbank[soundbankname].IsInUse) {
                    return false;
                }
                _soundbank[soundbankname].Dispose();
                _soundbank.Remove(soundbankname);
            }
            return true;
        }

        /// <summary>
        /// Same rule as RemoveSoundBank: false only while the bank is in use, true for an unknown
        /// name.
        /// </summary>
        public bool RemoveWaveBank(string wavebankname) {
            if (_wavebank.ContainsKey(wavebankname)) {
                if (_wavebank[wavebankname].IsInUse) {
                    return false;
                }
                _wavebank.Remove(wavebankname);
            }
            return true;
        }

        public void PlayCue(string soundbankname, string cuename) {
            try {
                // An earlier cue under this name is dropped from the dictionary without being
                // stopped, so Stop, Pause and Resume no longer reach it.
                if (_cues.ContainsKey(cuename)) {
                    _cues.Remove(cuename);
                }
                // An unknown bank or cue name throws here; the catch swallows it, so nothing plays
                // and nothing new is kept.
                _cues.Add(cuename, _soundbank[soundbankname].GetCue(cuename));
                _cues[cuename].Play();
            } catch { }
        }

        public void PlayCue(string soundbankname, string cuename, AudioListener listener, AudioEmitter source) {
            try {
                if (_cues.ContainsKey(cuename)) {
                    _cues.Remove(cuename);
                }
                _cues.Add(cuename, _soundbank[soundbankname].GetCue(cuename));
                // Apply3D comes before Play so the cue starts already positioned by emitter and
                // listener.
                _cues[cuename].Apply3D(listener, source);
                _cues[cuename].Play();
            } catch { }
        }

        public void Stop(string cuename) {
            if (_cues.ContainsKey(cuename)) {
                // AsAuthored lets the cue end as set up in its sound bank.
                _cues[cuename].Stop(AudioStopOptions.AsAuthored);
                _cues.Remove(cuename);
            }
        }

        public void StopAll() {
            foreach (Cue cue in _cues.Values) {
                cue.Stop(AudioStopOptions.AsAuthored);
            }
            // Cleared after the loop so the dictionary isn't changed while being enumerated.
            _cues.Clear();
        }

        public void Pause(string cuename) {
            if (_cues.ContainsKey(cuename)) {
                _cues[cuename].Pause();
            }
        }

        public void PauseAll() {
            foreach (Cue cue in _cues.Values) {
                cue.Pause();
            }
        }

        public void Resume(string cuename) {
            if (_cues.ContainsKey(cuename)) {
                _cues[cuename].Resume();
            }
        }

        public void ResumeAll() {
            // Only paused cues are resumed; playing or stopped ones are left alone.
            foreach (Cue cue in _cues.Values.Where(cue => cue.IsPaused)) {
                cue.Resume();
            }
        }

        /// <summary>
        /// 0 for an unknown category, 1 (unchanged) for one whose volume was never set.
        /// </summary>
        public float GetVolume(string category) {
            if (!_category.ContainsKey(category)) {
                return 0;
            }
            return _volume.ContainsKey(category) ? _volume[category] : 1;
        }

        public void SetVolume(string category, float volume) {
            // Range is 0 to 2 inclusive: e.g. 2.5 or -1 is ignored without error, as is an unknown
            // category, and GetVolume keeps returning the old value.
            if (volume <= 2 && volume >= 0) {
                if (_category.ContainsKey(category)) {
                    _category[category].SetVolume(volume);
                    _volume[category] = volume;
                }
            }
        }
    }
}
