// Stand-in for the Plugin.FilePicker package, which no registry here serves: there is no file
// chooser, so a pick ends as a user who cancels (null). Nothing in the app reaches it.
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public string FileName { get; set; }

        public string FilePath { get; set; }

        public byte[] DataArray { get; set; }
    }

    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new FilePickerImplementation();
    }

    public class FilePickerImplementation : IFilePicker
    {
        public Task<FileData> PickFile(string[] allowedTypes = null)
        {
            return Task.FromResult<FileData>(null);
        }
    }
}
