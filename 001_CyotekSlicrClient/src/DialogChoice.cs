namespace Cyotek.Slicr.Client
{
  /// <summary>The answers of <see cref="MessageDialog"/>.</summary>
  internal enum DialogChoice
  {
    None,
    Yes,
    YesToAll,
    No,
    NoToAll,
    Discard,
    Cancel
  }
}
