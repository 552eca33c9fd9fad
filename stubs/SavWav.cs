// Stand-in for SavWav (outside code that no registry serves): Save(path, clip) writes the clip as a 16-bit
// PCM WAV file, adding ".wav" where the path has no such ending, and creates the folder.
using System;
using System.IO;
using UnityEngine;

public class SavWav
{
    public bool Save(string filename, AudioClip clip)
    {
        if (!filename.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
        {
            filename += ".wav";
        }
        Directory.CreateDirectory(Path.GetDirectoryName(filename));
        using var w = new BinaryWriter(File.Create(filename));
        int bytes = clip.data.Length * 2;
        w.Write("RIFF"u8);
        w.Write(36 + bytes);
        w.Write("WAVEfmt "u8);
        w.Write(16);
        w.Write((short)1);
        w.Write((short)clip.channels);
        w.Write(clip.frequency);
        w.Write(clip.frequency * clip.channels * 2);
        w.Write((short)(clip.channels * 2));
        w.Write((short)16);
        w.Write("data"u8);
        w.Write(bytes);
        foreach (float sample in clip.data)
        {
            w.Write((short)Math.Clamp(sample * 32768, -32768, 32767));
        }
        return true;
    }
}
