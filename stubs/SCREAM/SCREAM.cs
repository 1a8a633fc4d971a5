// Stand-in for the outside sound bank library that the scene code reaches through SCREAM.CreateBank() and
// Home.Scene's IBank/ISound. A plain bank: the file must exist and each non-empty line of it names one sound;
// a name written in brackets ("[name]") is a hidden sound. Written from this project's callers (036's sound
// bank tree, 051's sound bank checks).
using System;
using System.Collections.Generic;
using System.IO;

namespace Home.Scene.Interfaces.Sound.SCREAM
{
    public static class SCREAM
    {
        public static IBank CreateBank()
        {
            return new Bank();
        }

        private class Bank : IBank
        {
            private List<ISound> m_sounds = new List<ISound>();

            public void Load(string filename)
            {
                List<ISound> sounds = new List<ISound>();
                foreach (string line in File.ReadAllLines(filename))
                {
                    string name = line.Trim();
                    if (name.Length == 0)
                    {
                        continue;
                    }
                    bool hidden = name.StartsWith("[") && name.EndsWith("]");
                    sounds.Add(new Sound(hidden ? name.Substring(1, name.Length - 2) : name, hidden));
                }
                m_sounds = sounds;
            }

            public List<ISound> Sounds
            {
                get { return m_sounds; }
            }

            public ISound GetSoundByName(string name)
            {
                return m_sounds.Find(delegate(ISound sound) { return sound.Name == name; });
            }
        }

        private class Sound : ISound
        {
            private string m_name;
            private bool m_hidden;

            public Sound(string name, bool hidden)
            {
                m_name = name;
                m_hidden = hidden;
            }

            public bool Hidden
            {
                get { return m_hidden; }
            }

            public string Name
            {
                get { return m_name; }
            }
        }
    }
}
