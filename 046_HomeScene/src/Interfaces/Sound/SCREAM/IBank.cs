/*
 * Contract for a file-loaded sound bank with listed sounds and name lookup.
 */
using System.Collections.Generic;

namespace Home.Scene.Interfaces.Sound.SCREAM
{
    public interface IBank
    {
        void Load(string filename);
        List<ISound> Sounds { get; }
        ISound GetSoundByName(string name);
    }
}
