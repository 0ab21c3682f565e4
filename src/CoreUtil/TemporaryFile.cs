using System;
using System.IO;

namespace RenmeRa.CoreUtil {
  /// <summary>
  /// A temporary file that is deleted when disposed.
  /// </summary>
  public sealed class TemporaryFile : IDisposable {
    public string FilePath { get; private set; }

    /// <summary>
    /// Creates a randomly named temporary file in the temporary folder of the operating system.
    /// </summary>
    public TemporaryFile() : this(Path.GetTempPath()) { }
    
    /// <summary>
    /// Creates a randomly named temporary file in a given <paramref name="directory"/>.
    /// </summary>
    public TemporaryFile(string directory) {
      // GetRandomFileName gives a name such as "abcd1234.xyz"; File.Create overwrites any existing
      // file with that name.
      Create(Path.Combine(directory, Path.GetRandomFileName()));
    }

    // Finalizer, to be used as a fail-safe if Dispose is not called for some reason.
    ~TemporaryFile() {
      Delete();
    }

    // Without this method, the temporary file would only be deleted after GC collected this object,
    // way after the task is done with it.
    public void Dispose() {
      Delete();
      GC.SuppressFinalize(this);
    }

    // Helper method creating the file.
    private void Create(string path) {
      // The returned stream is closed at once so the file stays on disk without an open handle.
      using (File.Create(path)) { }
      FilePath = path;
    }
    
    // Helper method deleting the file.
    private void Delete() {
      // A null path means the file is already deleted, so Dispose followed by finalization deletes
      // it only once.
      if (FilePath == null)
        return;
      File.Delete(FilePath);
      FilePath = null;
    }
  }
}
