/*
 * Declares file access for client photos: loading a path by client and midwife id, saving one, and
 * deleting a file.
 */
namespace PriviLor.Interface
{
    public interface ISaveAndLoad
    {
        string LoadClientImageFile(int clientId, int midwifeid);

        void SaveClientImageFile(string path);

        void DeleteFile(string file);
    }
}
