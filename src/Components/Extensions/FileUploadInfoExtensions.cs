/*
 * Converts browser-picked files or raw base64 strings into FileUploadInfo records that carry a
 * name, size, content type and base64 data. Browser files are read through a size-capped stream
 * into memory, then encoded. Base64 strings are decoded only to measure their byte length. The
 * list methods call the single-item methods once per element.
 */
using RalvoVio.Components.Models;
using Microsoft.AspNetCore.Components.Forms;

namespace RalvoVio.Components.Extensions;

public static class FileUploadInfoExtensions
{
    public static async Task<FileUploadInfo> ToFileUploadInfoAsync(
        this IBrowserFile browserFile,
        long maxAllowedSize = 10L * 1024 * 1024)
    {
        // OpenReadStream throws if the file exceeds maxAllowedSize, which defaults to 10 MiB
        // (10,485,760 bytes).
        await using var stream = browserFile.OpenReadStream(maxAllowedSize);
        using var ms = new MemoryStream();
        await stream.CopyToAsync(ms);
        return new FileUploadInfo
        {
            name = browserFile.Name,
            size = browserFile.Size,
            content_type = browserFile.ContentType,
            base64_data = Convert.ToBase64String(ms.ToArray())
        };
    }

    public static IList<FileUploadInfo> ToFileUploadInfoList(
        this IList<string> base64Files,
        string namePrefix = "file",
        string contentType = "application/octet-stream")
    {
        var result = new List<FileUploadInfo>();
        // An empty input list yields an empty result list.
        for (int i = 0; i < base64Files.Count; i++)
        {
            // Names come from the list index, so with the defaults the third string becomes
            // file_2.
            result.Add(base64Files[i].ToFileUploadInfo($"{namePrefix}_{i}", contentType));
        }
        return result;
    }

    public static FileUploadInfo ToFileUploadInfo(
        this string base64,
        string name,
        string contentType = "application/octet-stream")
    {
        // Throws FormatException on invalid base64. The size is the decoded byte count, so "AAAA"
        // gives 3. The input string is stored unchanged as base64_data.
        var bytes = Convert.FromBase64String(base64);
        return new FileUploadInfo
        {
            name = name,
            size = bytes.Length,
            content_type = contentType,
            base64_data = base64
        };
    }

    public static async Task<IList<FileUploadInfo>> ToFileUploadInfoListAsync(
        this IList<IBrowserFile> browserFiles,
        long maxAllowedSize = 10L * 1024 * 1024)
    {
        // The reads are awaited, never blocked on, so the renderer that delivers the browser's
        // data stays free. The order of results matches the input order.
        return await Task.WhenAll(browserFiles.Select(file => file.ToFileUploadInfoAsync(maxAllowedSize)));
    }
}
