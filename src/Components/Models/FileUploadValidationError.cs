/*
 * Describes one file rejected by validation: the error type, the file's name, size and extension,
 * and a message.
 */
namespace RalvoVio.Components.Models;

public class FileUploadValidationError
{
    public FileUploadValidationErrorType Type { get; set; }
    public string FileName { get; set; } = default!;
    public long FileSize { get; set; }
    public string Extension { get; set; } = default!;
    public string Message { get; set; } = default!;
}
