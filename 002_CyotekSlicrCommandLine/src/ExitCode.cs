/*
 * Outcome codes of the command-line tool; Success is 0 and each later member counts up by one.
 */
namespace Cyotek.Slicr.CommandLine
{
  internal enum ExitCode
  {
    Success,
    InvalidParameter,
    FileNotFound,
    InvalidImage,
    InvalidProject,
    NothingToProcess,
    Exception
  }
}
