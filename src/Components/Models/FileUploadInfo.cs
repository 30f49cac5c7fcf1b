/*
 * Plain data record implementing IFileUploadInfo, with lower-case underscore property names and
 * the file content held as base64 text.
 */
using RalvoVio.Interface;

namespace RalvoVio.Components.Models;

public class FileUploadInfo : IFileUploadInfo
{
    public string name { get; set; } = default!;
    public long size { get; set; }
    public string content_type { get; set; } = default!;
    public string base64_data { get; set; } = default!;
}
