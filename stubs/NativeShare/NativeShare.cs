// Stand-in for the NativeShare plug-in: logs what would be shared.
namespace Assets.Scripts.Sharing
{
    public static class NativeShare
    {
        public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
        {
            UnityEngine.Debug.Log("[NativeShare] " + body + " | " + filePath + " | " + mimeType);
        }
    }
}
