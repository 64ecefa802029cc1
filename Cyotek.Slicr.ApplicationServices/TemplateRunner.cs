/*
 * Writes one text file per project template: the header, then the Item text once for each enabled
 * slice, then the footer, with field tokens replaced from a dictionary. The dictionary is built
 * once per Run. It holds the project file's fields under the FILE prefix and the named custom
 * fields. Each slice gets its own copy of it, with NAME, INDEX, X, Y, WIDTH, HEIGHT and FILE set
 * for that slice. CompilingTemplate is raised before the slices are appended, and CompiledTemplate
 * after the file is written, both with the same event args.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Cyotek.ApplicationServices;

namespace Cyotek.Slicr.ApplicationServices
{
  public class TemplateEventArgs : EventArgs
  {
    public TemplateEventArgs(Template template) => this.Template = template;

    public Template Template { get; }
  }

  public class TemplateRunner : IDisposable
  {
    public static TemplateRunner Instance { get; } = new TemplateRunner();

    public event EventHandler<TemplateEventArgs> CompilingTemplate;

    public event EventHandler<TemplateEventArgs> CompiledTemplate;

    public void Run(SlicrProject project)
    {
      Dictionary<string, string> values = new Dictionary<string, string>();

      TokenHelpers.AddFileFields(values, project.FileName, "FILE");
      // Fields with a null name are skipped. A later field overwrites an earlier one of the same
      // name, and a custom field also replaces a file field that has the same key.
      project.CustomFields.Where(field => field.Name != null).ToList().ForEach(field => values[field.Name] = field.Value);

      foreach (Template template in project.Templates.Where(t => !string.IsNullOrEmpty(t.FileName)))
      {
        TemplateEventArgs e = new TemplateEventArgs(template);
        StringBuilder text = new StringBuilder(ExternalToolsCollection.ReplaceFields(values, template.Header));

        this.CompilingTemplate?.Invoke(this, e);

        foreach (Slice slice in project.Slices.Where(s => s.Enabled))
        {
          Rectangle bounds = slice.Bounds;

          // A copy per slice keeps one slice's values out of the next slice and out of the footer.
          // FILE here replaces any FILE key set above.
          text.Append(ExternalToolsCollection.ReplaceFields(new Dictionary<string, string>(values)
          {
            ["NAME"] = slice.Name,
            ["INDEX"] = $"{slice.Index}",
            ["X"] = $"{bounds.X}",
            ["Y"] = $"{bounds.Y}",
            ["WIDTH"] = $"{bounds.Width}",
            ["HEIGHT"] = $"{bounds.Height}",
            ["FILE"] = project.GetFormattedFileName(slice, project.GetOptions(slice))
          }, template.Item));
        }

        text.Append(ExternalToolsCollection.ReplaceFields(values, template.Footer));
        // The output goes beside the project file, or beside the image when the project has no
        // file name. A rooted template file name makes Path.Combine drop that folder.
        File.WriteAllText(Path.Combine(Path.GetDirectoryName(project.FileName ?? project.ImageFileName), template.FileName), text.ToString());
        this.CompiledTemplate?.Invoke(this, e);
      }
    }

    public void Dispose()
    {
    }
  }
}
