namespace RalvoVio.Interface;

/// <summary>
/// The serialized shape of an uploaded file: its name, size in bytes, MIME type and base64 content.
/// </summary>
public interface IFileUploadInfo
{
    string name { get; set; }
    long size { get; set; }
    string content_type { get; set; }
    string base64_data { get; set; }
}
