/*
 * Holds details of a failed file upload call; the status code and response body may be absent.
 */
namespace RalvoVio.Components.Models;

public class FileUploadApiError
{
    public string Id { get; set; } = default!;
    public string FileName { get; set; } = default!;
    public int? StatusCode { get; set; }
    public string? ResponseBody { get; set; }
    public string Message { get; set; } = default!;
}
