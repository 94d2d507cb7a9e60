// Stand-in for the Microsoft.VisualBasic members that the NuGet package Microsoft.VisualBasic (netstandard2.0) lacks:
// Interaction.Beep and FileIO.FileSystem.DeleteFile/DeleteDirectory. Linux has no recycle bin that Mono reaches,
// so SendToRecycleBin deletes as DeletePermanently does.
using System;
using System.IO;

namespace Microsoft.VisualBasic
{
    public static class Interaction
    {
        public static void Beep() => Console.Beep();
    }
}

namespace Microsoft.VisualBasic.FileIO
{
    public enum UIOption { OnlyErrorDialogs = 2, AllDialogs = 3 }

    public enum RecycleOption { DeletePermanently = 2, SendToRecycleBin = 3 }

    public static class FileSystem
    {
        public static void DeleteFile(string file, UIOption showUI, RecycleOption recycle) => File.Delete(file);

        public static void DeleteDirectory(string directory, UIOption showUI, RecycleOption recycle) => Directory.Delete(directory, true);
    }
}
