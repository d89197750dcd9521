/*
 * Covers the project manager, which forwards open, save and close to an IProjectContainer, and the
 * file encryption helpers. An encrypted file must decrypt with the key stored in it or with one
 * given as Base64, decrypt correctly from many threads at once, and give an empty result once a
 * single bit is changed.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using JaldaVex.Business;
using JaldaVex.ToolPattern.Security;
using Xunit;

public class ProjectAndSecurityTests
{
    /// <summary>
    /// Fake container that logs each call in order; Opens decides what OpenProject returns.
    /// </summary>
    private class Container : IProjectContainer
    {
        public bool Opens = true;
        public string Log = "";
        public bool OpenProject(string name) { Log += "open " + name + ";"; return Opens; }
        public bool SaveProject(string path) { Log += "save " + path + ";"; return true; }
        public void CloseProject() => Log += "close;";
        public bool ImportProject(string name) => false;
        public bool ExportProject(string name) => false;
        public bool IsDirty() => true;
    }

    [Fact]
    public void ProjectManagerOpensSavesAndClosesThroughItsContainer()
    {
        var container = new Container();
        var manager = new ProjectManager(container);

        Assert.True(manager.OpenProject("a.cfxx"));
        Assert.True(manager.SaveProject("a.cfxx"));
        container.Opens = false;
        Assert.False(manager.OpenProject("b.cfxx"));

        // Opening b closes the project opened before it, even though that open then fails.
        Assert.Equal("open a.cfxx;save a.cfxx;close;open b.cfxx;", container.Log);
        // After the failed open no project name is kept.
        Assert.Equal("", manager.ProjectName);
        Assert.True(manager.IsDirty());
    }

    private static string Encrypt(string text)
    {
        string plain = Path.GetTempFileName(), encrypted = Path.GetTempFileName();
        File.WriteAllText(plain, text);
        // The constructor alone writes the encrypted file; the object is not kept.
        new JaldaVexEncryptionHelper(plain, encrypted);
        return encrypted;
    }

    [Fact]
    public void EncryptedFileDecryptsWithItsOwnOrAGivenKey()
    {
        string file = Encrypt("<Secconf>roles</Secconf>");
        byte[] bytes = File.ReadAllBytes(file);
        // The encrypted file holds a 32-bit length at offset 260 (4 + 256) and that many bytes
        // from offset 264; for a length of 300, bytes 264 to 563 are copied.
        int blobLength = BitConverter.ToInt32(bytes, 4 + 256);
        // The key buffer places the copied bytes after 12 leading bytes.
        var key = new byte[12 + blobLength];
        Array.Copy(bytes, 4 + 256 + 4, key, 12, blobLength);

        // With no key given, the key inside the file is used.
        Assert.Equal("<Secconf>roles</Secconf>", JaldaVexDecryptionHelper.DecryptString(file, null));
        Assert.Equal("<Secconf>roles</Secconf>", JaldaVexDecryptionHelper.DecryptString(file, Convert.ToBase64String(key)));
    }

    [Fact]
    public void EncryptedFileDecryptsOnSeveralThreadsAtOnce()
    {
        string file = Encrypt(new string('x', 4000));
        var texts = new ConcurrentBag<string>();

        // 200 decryptions on up to 8 threads at once; each must give the full text.
        Parallel.For(0, 200, new ParallelOptions { MaxDegreeOfParallelism = 8 },
            i => texts.Add(JaldaVexDecryptionHelper.DecryptString(file, null)));

        Assert.All(texts, text => Assert.Equal(new string('x', 4000), text));
    }

    [Fact]
    public void TamperedEncryptedFileGivesNothing()
    {
        string file = Encrypt(new string('x', 100));
        byte[] bytes = File.ReadAllBytes(file);
        // Flips the lowest bit of the first byte after the stored blob.
        bytes[4 + 256 + 4 + BitConverter.ToInt32(bytes, 4 + 256)] ^= 1;
        File.WriteAllBytes(file, bytes);

        // A changed file yields an empty array rather than an exception.
        Assert.Empty(JaldaVexDecryptionHelper.DecryptByte(file, null));
    }
}
