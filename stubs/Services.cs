// Stand-in for the maker's application services: a registry of services by type.
using System;
using System.Collections.Generic;

namespace Cyotek.ApplicationServices
{
  public enum StartupMode
  {
    AutoDetect,
    Consoles,
    Windows
  }

  public partial class ServiceManager
  {
    private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

    public static ServiceManager Current { get; set; }

    public AppSettings Settings => this.GetService<AppSettings>();

    public T GetService<T>() => _services.TryGetValue(typeof(T), out object service) ? (T)service : default;

    public void AddService<T>(T service) => _services[typeof(T)] = service;

    public void RemoveService<T>() => _services.Remove(typeof(T));
  }
}

namespace Cyotek.ApplicationServices.Windows.Forms
{
  public static partial class ServicesApplication
  {
    /// <summary>The programs here load no native libraries, so there is no search folder to add.</summary>
    public static void InstallNativeSearchDirectory()
    {
    }

    public static void Initialize(StartupMode mode, AppSettings settings)
    {
      settings.Load();
      ServiceManager.Current = new ServiceManager();
      ServiceManager.Current.AddService<AppSettings>(settings);
    }
  }
}
