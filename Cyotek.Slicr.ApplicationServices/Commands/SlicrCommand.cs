using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;

namespace Cyotek.Slicr.ApplicationServices.Commands
{
  /// <summary>Base of the product's commands: the main window and its project.</summary>
  public abstract class SlicrCommand : Command
  {
    protected static ISlicrApplication App => (ISlicrApplication)ServiceManager.Current.Application;

    protected static SlicrProject Project => App.ActiveProject;

    protected static SlicrAppSettings Settings => (SlicrAppSettings)ServiceManager.Current.Settings;
  }
}
