/*
 * Fixed texts of the command-line tool: option errors, progress words for each exported slice and
 * failure messages.
 */
namespace Cyotek.Slicr.CommandLine
{
  internal static class Resources
  {
    /// <summary>
    /// {0} is a string.Format slot; OutputNoCreateSlice has one as well.
    /// </summary>
    public const string AppDescription = "Created by slicr: {0}";
    public const string ConfirmOverwritePrompt1 = "overwrite existing file ";
    public const string ConfirmOverwritePrompt2 = "?";
    public const string DefaultSliceName = "slice";
    public const string OutputAssumingOverwrite = "skipped";
    /// <summary>
    /// Matches the check in SlicrProject.AutoSlice, which adds nothing when width or height is zero
    /// or less.
    /// </summary>
    public const string OutputAutoSliceSizeRequired = "Width and height must be greater than zero.";
    public const string OutputEllipsis = "... ";
    public const string OutputExportError = "failed";
    public const string OutputImageLoad = "The source file is not a valid image.";
    /// <summary>
    /// The option messages quote the spellings of OptionNames and the values the model accepts:
    /// formats as SliceImageFormat without Unknown, modes as AutoSliceMode, slicemode as
    /// AutoSliceBoxMode.Grid and moat as BoxPadding.TryParse reads it, with one or four numbers, so
    /// a change there needs the message changed too.
    /// </summary>
    public const string OutputInvalidFormat = "Invalid --format: use png, jpg, gif or bmp.";
    public const string OutputInvalidHeight = "Invalid or missing --height.";
    public const string OutputInvalidLeadingZeros = "Invalid --leadingzeros: use none or padded.";
    public const string OutputInvalidMoat = "Invalid --moat: use L or L,T,R,B.";
    public const string OutputInvalidMode = "Invalid --mode: use replace or append.";
    public const string OutputInvalidShave = "Invalid --shave: use W or W,H.";
    public const string OutputInvalidSliceMode = "Invalid --slicemode: use grid.";
    public const string OutputInvalidWidth = "Invalid or missing --width.";
    public const string OutputNoCreateSlice = "Cannot write to directory {0}.";
    public const string OutputNoInputSpecified = "The source file was not found.";
    public const string OutputNoResponseFile = "The response file was not found.";
    public const string OutputNoValidOptions = "There are no slices to export.";
    public const string OutputPreparingSlice = "Exporting ";
    public const string OutputProjectLoad = "The source file is not a valid project.";
    public const string OutputReason = "Reason: ";
    public const string OutputSliceFileWritten = "done";
    public const string OutputSliceImageRequired = "Slicing an image needs --mode.";
    public const string OutputSliceNotFileWritten = "not written";
  }
}
