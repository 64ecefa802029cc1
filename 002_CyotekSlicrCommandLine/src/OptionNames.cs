/*
 * Names of the command-line options; the messages in Resources quote them with a -- prefix.
 */
namespace Cyotek.Slicr.CommandLine
{
  internal static class OptionNames
  {
    public const string Format = "format";
    public const string Height = "height";
    public const string LeadingZeros = "leadingzeros";
    /// <summary>
    /// These two are values of the leadingzeros option rather than option names, the
    /// LeadingZeroStyle members in lower case.
    /// </summary>
    public const string LeadingZerosNone = "none";
    public const string LeadingZerosPadded = "padded";
    public const string Moat = "moat";
    public const string Mode = "mode";
    public const string Output = "output";
    public const string Overwrite = "overwrite";
    public const string ResponseFile = "response";
    public const string Save = "save";
    public const string Shave = "shave";
    public const string SingleImage = "single";
    public const string SkipEmpty = "skipempty";
    public const string SliceMode = "slicemode";
    public const string Width = "width";
  }
}
