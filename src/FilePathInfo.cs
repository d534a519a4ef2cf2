/*
 * Pairs a source path with a result path, neither validated.
 */
namespace GFOtoPDF
{
    public class FilePathInfo
    {
        public string SourcePath { get; set; }
        public string ResultPath { get; set; }
    }
}
