using System;
using System.IO.Packaging;

namespace TordaNex.Utilities.Common
{
  public static class XUri
  {
    /// <summary>
    /// The pack URI of a resource compiled into the assembly of <paramref name="typeInAssembly"/>,
    /// e.g. "Styles/Colors.xaml" → pack://application:,,,/Assembly;component/Styles/Colors.xaml.
    /// </summary>
    public static Uri MakePackUri(string relativePath, Type typeInAssembly)
    {
      // Reading the scheme registers "pack" with Uri where no WPF application has done so yet.
      var scheme = PackUriHelper.UriSchemePack;
      var assemblyName = typeInAssembly.Assembly.GetName().Name;
      return new Uri($"{scheme}://application:,,,/{assemblyName};component/{relativePath.Replace('\\', '/')}", UriKind.Absolute);
    }
  }
}
