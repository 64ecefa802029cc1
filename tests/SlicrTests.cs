/*
 * Integration tests for the Slicr command-line tool and the SlicrProject API. Each test gets a
 * fresh temp folder as the working directory, holding a generated 40x20 "sheet.png" and an empty
 * "out" folder. Run invokes the tool's entry point in-process, capturing console output and
 * feeding scripted stdin, and the tests check exit codes, output files and text. Other tests call
 * AutoSlice, BoxPadding.TryParse and GetFormattedFileName directly.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Cyotek.Slicr.ApplicationServices;
using Xunit;

namespace SlicrTests
{
  /// <summary>
  /// Tests in this collection do not run in parallel, which matters because they replace Console
  /// streams and the process-wide current directory.
  /// </summary>
  [Collection("console")]
  public class SlicrTests : IDisposable
  {
    private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

    public SlicrTests()
    {
      Environment.CurrentDirectory = _dir;
      Directory.CreateDirectory("out");

      // Every pixel is opaque with red x*6 and green y*12 (at most 234 and 228), except the 10x10
      // block at x>=30, y>=10, which is transparent so skip-empty cases have one blank cell.
      using (Bitmap sheet = new Bitmap(40, 20))
      {
        for (int x = 0; x < 40; x++)
        {
          for (int y = 0; y < 20; y++)
          {
            sheet.SetPixel(x, y, x >= 30 && y >= 10 ? Color.Transparent : Color.FromArgb(255, x * 6, y * 12, 0));
          }
        }

        sheet.Save("sheet.png");
      }
    }

    public void Dispose()
    {
      // Leaves the folder before the recursive delete so the working directory is not inside it.
      Environment.CurrentDirectory = Path.GetTempPath();
      Directory.Delete(_dir, true);
    }

    /// <summary>
    /// Splits args on single spaces only, so no argument can contain a space. Stdout and stderr
    /// share one writer, and the entry point must return an int exit code.
    /// </summary>
    private static (int Code, string Text) Run(string input, string args)
    {
      StringWriter output = new StringWriter();
      Console.SetOut(output);
      Console.SetError(output);
      Console.SetIn(new StringReader(input));
      int code = (int)Assembly.Load("slicr").EntryPoint.Invoke(null, new object[] { args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) });
      return (code, output.ToString());
    }

    /// <summary>
    /// Counts occurrences by splitting: "a?b?" yields three pieces, so the count is 2.
    /// </summary>
    private static int Count(string text, string word) => text.Split(new[] { word }, StringSplitOptions.None).Length - 1;

    private static string[] Files(string pattern) => Directory.GetFiles("out", pattern).Select(Path.GetFileName).OrderBy(f => f).ToArray();

    [Fact]
    public void SlicesImage()
    {
      // Moat 1 gives a 10-pixel pitch, so there are 4x2 cells. Skipping the transparent cell
      // leaves 7, and --format=bmp replaces the .png extension.
      Assert.Equal(0, Run("", "sheet.png out/t.png --mode=replace --width=8 --height=8 --moat=1 --shave=2,1 --skipempty --format=bmp").Code);
      Assert.Equal(Enumerable.Range(1, 7).Select(i => $"t{i}.bmp"), Files("*"));

      using (Bitmap sheet = new Bitmap("sheet.png"))
      using (Bitmap tile = new Bitmap("out/t5.bmp"))
      {
        // t5 is the first cell of the second row, at (1,11). Shaving 2,1 leaves 6x7, so its last
        // pixel maps to sheet (6,17).
        Assert.Equal(new Size(6, 7), tile.Size);
        Assert.Equal(sheet.GetPixel(1, 11).ToArgb(), tile.GetPixel(0, 0).ToArgb());
        Assert.Equal(sheet.GetPixel(6, 17).ToArgb(), tile.GetPixel(5, 6).ToArgb());
      }
    }

    [Theory]
    [InlineData("p.slicr")]
    [InlineData("p.slicrz")]
    public void SavesProjectAndSlicesFromIt(string name)
    {
      Assert.Equal(0, Run("", $"sheet.png out/a.png --mode=replace --width=10 --height=10 --save={name}").Code);
      // 0x1f is the first gzip magic byte, so only the .slicrz project is expected to be
      // compressed.
      Assert.Equal(name.EndsWith("z"), File.ReadAllBytes(name)[0] == 0x1f);
      Assert.True(SlicrProject.IsValidProject(name));
      Assert.Equal(0, Run("", $"{name} out/b.png").Code);
      // 10x10 slices give 4 columns and 2 rows.
      Assert.Equal(8, Files("b*").Length);
      Assert.Equal(File.ReadAllBytes("out/a3.png"), File.ReadAllBytes("out/b3.png"));
    }

    [Fact]
    public void SlicesProjectInItsOwnFormatsIntoANewFolder()
    {
      SlicrProject project = new SlicrProject();
      project.LoadImage("sheet.png");
      project.AutoSlice(20, 20, AutoSliceMode.Replace, AutoSliceBoxMode.Grid, BoxPadding.Empty, Size.Empty, false);
      project.Slices[1].OutputOptions.ImageFormat = SliceImageFormat.Gif;
      project.Save("p.slicr");
      // The non-recursive delete works because "out" is still empty. The tool is then expected to
      // recreate the folder.
      Directory.Delete("out");
      Assert.Equal(0, Run("", "p.slicr out/c.png").Code);
      // A slice's own image format overrides the extension taken from the output name.
      Assert.Equal(new[] { "c1.png", "c2.gif" }, Files("*"));
    }

    [Fact]
    public void PromptsBeforeOverwriting()
    {
      string args = "sheet.png out/t.png --mode=replace --width=10 --height=10";
      Run("", args);
      // Answers yes, no and "a" for the first three files. Only the "n" answer should skip a file,
      // and "a" should stop further prompts.
      string text = Run("y\nn\na\n", args).Text;
      Assert.Equal(3, Count(text, "?"));
      Assert.Equal(1, Count(text, "skipped"));
      // With stdin empty, each of the 8 existing files is expected to be skipped.
      Assert.Equal(8, Count(Run("", args).Text, "skipped"));
      Assert.DoesNotContain("?", Run("", args + " --overwrite").Text);
    }

    [Fact]
    public void ReadsResponseFile()
    {
      // Covers a quoted path and arguments split across lines.
      File.WriteAllText("args.txt", "sheet.png \"out/r.png\"\n--mode=replace --width=20 --height=20");
      Assert.Equal(0, Run("", "--response=args.txt").Code);
      Assert.Equal(new[] { "r1.png", "r2.png" }, Files("*"));
    }

    [Fact]
    public void PrintsHelp()
    {
      Assert.Contains("--skipempty", Run("", "").Text);
    }

    [Theory]
    [InlineData(1, "sheet.png @ --leadingzeros=x")]
    [InlineData(1, "sheet.png @ --format=tiff")]
    [InlineData(1, "sheet.png @ --mode=x")]
    [InlineData(1, "sheet.png @ --slicemode=x")]
    [InlineData(1, "sheet.png @ --moat=1,2")]
    [InlineData(1, "sheet.png @ --shave=a")]
    [InlineData(1, "sheet.png out/t.png --mode=replace --width=8")]
    [InlineData(1, "sheet.png out/t.png")]
    [InlineData(2, "missing.png @")]
    [InlineData(2, "--response=missing.txt")]
    [InlineData(3, "args.txt @")]
    [InlineData(5, "empty.png @ --skipempty")]
    [InlineData(6, "sheet.png @")]
    public void ReportsErrors(int code, string args)
    {
      // args.txt is not an image (code 3), empty.png is fully transparent, so --skipempty leaves
      // no slices (code 5), and a folder named out/t2.png makes writing the second slice fail
      // (code 6).
      File.WriteAllText("args.txt", "x");
      new Bitmap(8, 8).Save("empty.png");
      Directory.CreateDirectory("out/t2.png");
      (int Code, string Text) result = Run("", args.Replace("@", "out/t.png --mode=replace --width=8 --height=8"));
      Assert.Equal(code, result.Code);
      Assert.NotEmpty(result.Text);
    }

    [Theory]
    [InlineData(0, 0, 0, false, 10, 6, 8, 8, 8, 8)]
    [InlineData(1, 2, 1, false, 8, 5, 11, 11, 6, 7)]
    [InlineData(1, 0, 0, true, 7, 4, 1, 11, 8, 8)]
    public void AutoSlicesGrid(int moat, int shaveWidth, int shaveHeight, bool skipEmpty, int count, int index, int x, int y, int width, int height)
    {
      SlicrProject project = new SlicrProject();
      project.LoadImage("sheet.png");
      project.AutoSlice(8, 8, AutoSliceMode.Replace, AutoSliceBoxMode.Grid, new BoxPadding(moat, moat, moat, moat), new Size(shaveWidth, shaveHeight), skipEmpty);
      Assert.Equal(count, project.Slices.Count);
      Assert.Equal(new Rectangle(x, y, width, height), project.Slices[index].Bounds);
    }

    [Theory]
    [InlineData("2", true, 2, 2, 2, 2)]
    [InlineData("1,2,3,4", true, 1, 2, 3, 4)]
    [InlineData("1,2", false, 0, 0, 0, 0)]
    [InlineData("-1", false, 0, 0, 0, 0)]
    public void ParsesBoxPadding(string text, bool valid, int left, int top, int right, int bottom)
    {
      Assert.Equal(valid, BoxPadding.TryParse(text, out BoxPadding box));
      Assert.Equal(new[] { left, top, right, bottom }, new[] { box.Left, box.Top, box.Right, box.Bottom });
    }

    [Theory]
    [InlineData(LeadingZeroStyle.None, "t1.png", "t12.png")]
    [InlineData(LeadingZeroStyle.Padded, "t01.png", "t12.png")]
    public void FormatsSliceNames(LeadingZeroStyle style, string first, string last)
    {
      SlicrProject project = new SlicrProject();

      for (int i = 0; i < 12; i++)
      {
        project.Slices.Add(new Slice());
      }

      // The .gif extension in FileName is replaced by the Png format. With 12 slices, Padded
      // numbering uses two digits.
      OutputOptions options = new OutputOptions { FileName = "t.gif", ImageFormat = SliceImageFormat.Png, LeadingZeroStyle = style };
      Assert.Equal(first, project.GetFormattedFileName(project.Slices[0], options));
      Assert.Equal(last, project.GetFormattedFileName(project.Slices[11], options));
    }
  }
}
