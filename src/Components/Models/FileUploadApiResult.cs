/*
 * Holds a file's id, name, size and type together with the status code and response body returned
 * for its upload.
 */
namespace RalvoVio.Components.Models;

public class FileUploadApiResult
{
    public string Id { get; set; } = default!;
    public string FileName { get; set; } = default!;
    public long FileSize { get; set; }
    public string ContentType { get; set; } = default!;
    public int StatusCode { get; set; }
    public string ResponseBody { get; set; } = default!;
}
