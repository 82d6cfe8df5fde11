/*
 * Static front end to FileIO that sets the encryption seed for each call. Write and Read pass
 * CRYPTO_SEED, and the CryptoNo variants pass -1. WriteEx picks between the two seeds with
 * isCrypto and between a binary and a stream writer with isBinary. The other methods pass file and
 * folder queries straight to FileIO.
 */
using System.Collections;

public static class FileManager
{
    readonly static int CRYPTO_SEED = 77698178;

    public static void WriteEx(string path, System.Action<FileIO.IFileWriter> writer, System.Action<FileIO.eError> faild = null, System.Action end = null, bool isAsync = false, bool isBinary = false, bool isCrypto = false)
    {
        // With isCrypto false the seed is -1, the same value WriteCryptoNo and ReadCryptoNo pass.
        int cryptoSeed = (isCrypto) ? CRYPTO_SEED : -1;
        if (isBinary)
        {
            FileIO.WriteFile<FileBinaryWriter>(path, cryptoSeed, writer, faild, end, isAsync);
        }
        else
        {
            FileIO.WriteFile<FileStreamWriter>(path, cryptoSeed, writer, faild, end, isAsync);
        }
    }

    public static void Write(string path, System.Action<FileIO.IFileWriter> writer, System.Action<FileIO.eError> faild = null, System.Action end = null, bool isAsync = false)
    {
        // Passes CRYPTO_SEED, the same seed Read uses, while WriteCryptoNo and ReadCryptoNo pass
        // -1.
        FileIO.WriteFile<FileStreamWriter>(path, CRYPTO_SEED, writer, faild, end, isAsync);
    }

    public static void WriteCryptoNo(string path, System.Action<FileIO.IFileWriter> writer, System.Action<FileIO.eError> faild = null, System.Action end = null, bool isAsync = false)
    {
        FileIO.WriteFile<FileStreamWriter>(path, -1, writer, faild, end, isAsync);
    }

    public static void Read(string path, System.Action<FileIO.IFileReader> reader, System.Action<FileIO.eError> faild = null, System.Action end = null, bool isAsync = false)
    {
        FileIO.ReadFile<FileStreamReader>(path, CRYPTO_SEED, reader, faild, end, isAsync);
    }

    public static void ReadCryptoNo(string path, System.Action<FileIO.IFileReader> reader, System.Action<FileIO.eError> faild = null, System.Action end = null, bool isAsync = false)
    {
        FileIO.ReadFile<FileStreamReader>(path, -1, reader, faild, end, isAsync);
    }

    public static bool IsFileExists(string path)
    {
        return FileIO.IsFileExists(path);
    }

    public static bool DeleteFile(string path)
    {
        return FileIO.DeleteFile(path);
    }

    public static void MoveFile(string src, string dst)
    {
        FileIO.MoveFile(src, dst);
    }

    public static void GetAllFiles(string folder, string searchPattern, ref ArrayList files, bool isSubFolderCheck = false)
    {
        FileIO.GetAllFiles(folder, searchPattern, ref files, isSubFolderCheck);
    }

    public static string[] GetAllSubFolder(string folder)
    {
        return FileIO.GetAllSubFolder(folder);
    }

    public static bool IsFileInFolderExists(string folder)
    {
        ArrayList file = new ArrayList();
        // The search does not go into subfolders, so a folder whose files lie only in subfolders
        // gives false.
        GetAllFiles(folder, "*.*", ref file, false);

        return (0 < file.Count);
    }

    public static bool IsDirctoryExists(string folder)
    {
        return FileIO.IsDirctoryExists(folder);
    }

    public static bool DeleteDirectory(string path)
    {
        return FileIO.DeleteDirectory(path);
    }
}
