// Stand-in for the maker's settings library: named string values kept under a settings key.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Cyotek
{
  public abstract class SettingsKey
  {
    public static SettingsKey DefaultSettings { get; set; }

    public abstract string GetValue(string name, string defaultValue);

    public abstract void SetValue(string name, string value);
  }

  /// <summary>HKCU\Software\Cyotek\&lt;program&gt;; Mono keeps the registry in files under ~/.mono/registry.</summary>
  public class RegistrySettingsKey : SettingsKey
  {
    private readonly string _path = @"Software\Cyotek\" + (Assembly.GetEntryAssembly()?.GetName().Name ?? "Slicr");

    public override string GetValue(string name, string defaultValue)
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_path))
      {
        return key?.GetValue(name) as string ?? defaultValue;
      }
    }

    public override void SetValue(string name, string value)
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_path))
      {
        key.SetValue(name, value ?? string.Empty);
      }
    }
  }

  /// <summary>The state of this run: the application settings, saved on request.</summary>
  public static class Session
  {
    public static void Save()
    {
      ApplicationServices.ServiceManager.Current?.Settings?.Save();
    }
  }
}

namespace Cyotek.ApplicationServices
{
  /// <summary>Base of the application settings: every public read/write property is one value of <see cref="SettingsKey.DefaultSettings"/>.</summary>
  public class AppSettings
  {
    public List<string> RecentFiles { get; set; } = new List<string>();

    public ExternalToolsCollection ExternalTools { get; set; }

    public string Theme { get; set; } = "Light";

    public bool ShowStatusBar { get; set; } = true;

    public bool ReopenLastFile { get; set; }

    public bool CreateBackups { get; set; }

    public Font Font { get; set; }

    public bool PlaySounds { get; set; } = true;

    public bool CheckForUpdates { get; set; }

    public Rectangle WindowBounds { get; set; }

    public FormWindowState WindowState { get; set; }

    private PropertyInfo[] Properties => this.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0).ToArray();

    public virtual void Load()
    {
      foreach (PropertyInfo property in this.Properties)
      {
        string value = SettingsKey.DefaultSettings?.GetValue(property.Name, null);

        if (value != null)
        {
          try
          {
            TypeConverter converter = TypeDescriptor.GetConverter(property.PropertyType);
            property.SetValue(this, converter.CanConvertFrom(typeof(string)) ? converter.ConvertFromInvariantString(value) : new XmlSerializer(property.PropertyType).Deserialize(new StringReader(value)));
          }
          catch (Exception)
          {
            // a damaged value keeps its default
          }
        }
      }
    }

    public virtual void Save()
    {
      foreach (PropertyInfo property in this.Properties)
      {
        object value = property.GetValue(this);
        TypeConverter converter = TypeDescriptor.GetConverter(property.PropertyType);
        StringWriter writer = new StringWriter();

        if (value == null || converter.CanConvertFrom(typeof(string)))
        {
          writer.Write(value == null ? null : converter.ConvertToInvariantString(value));
        }
        else
        {
          new XmlSerializer(property.PropertyType).Serialize(writer, value);
        }

        SettingsKey.DefaultSettings?.SetValue(property.Name, writer.ToString());
      }
    }
  }
}
