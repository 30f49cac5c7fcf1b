/*
 * Three causes of file upload validation failure; Extension is value zero.
 */
namespace RalvoVio.Components.Models;

public enum FileUploadValidationErrorType
{
    Extension,
    FileSize,
    MaxFiles
}
