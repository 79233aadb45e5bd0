/*
 * Loads embedded resources of the executing assembly into three in-memory lists at construction:
 * Knockout scripts and style sheets as text, and images as base64 PNG data URLs wrapped in CSS
 * url(). The public fields of each lookup type give the manifest resource names, and each field's
 * name becomes the entry's Name. A missing resource is skipped, and any exception while reading
 * one is swallowed so the rest still load.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using System.Reflection;
using CalmeMex.Model.Common.Lookups;

namespace CalmeMex.IE.SsoBho
{
  public class ExternalScriptsManager
  {
    public const int BufferSize = 1024;
    public List<ExternalScriptModel> KnockoutScripts { get; private set; }
    public List<ExternalScriptModel> StyleSheets { get; private set; }
    public List<ExternalScriptModel> Images { get; private set; }

    public ExternalScriptsManager()
    {
      KnockoutScripts = new List<ExternalScriptModel>();
      StyleSheets = new List<ExternalScriptModel>();
      Images = new List<ExternalScriptModel>();
      // The lists must exist before these calls because each call appends to them; once
      // construction ends, callers outside the class can read the lists but not replace them.
      SetKnockoutScripts();
      SetStylesheets();
      SetImages();
    }

    private void SetImages()
    {
      var fields = typeof(BhoIconPaths).GetFields();

      foreach (var field in fields)
      {
        try
        {
          var listOfBytes = new List<byte>();

          byte[] buffer;
          using (var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(field.GetValue(null).ToString()))
          {
            if (resourceStream != null)
            {
              using (var binaryReader = new BinaryReader(resourceStream))
              {
                // ReadBytes returns fewer bytes near the end and an empty array once the stream is
                // used up, which ends the loop; for example, a 2500-byte image is read as 1024,
                // 1024, 452, then 0 bytes.
                while ((buffer = binaryReader.ReadBytes(BufferSize)).Length != 0)
                {
                  listOfBytes.AddRange((IEnumerable<byte>)buffer);
                }
              }
              // The data URL always says PNG, whatever format the resource really has, so the
              // Content can be used directly as a CSS background value.
              var base64String = Convert.ToBase64String(listOfBytes.ToArray());

              Images.Add(new ExternalScriptModel
              {
                Name = field.Name,
                Content = "url(data:image/png;base64," + base64String + ")"
              });
            }
          }
        }
        catch
        {
        }
      }
    }

    private void SetStylesheets()
    {
      var fields = typeof(BhoStyleSheetsPaths).GetFields();

      foreach (var field in fields)
      {
        try
        {
          string content = null;
          using (Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(field.GetValue(null).ToString()))
          {
            if (resource != null)
            {
              using (StreamReader sr = new StreamReader(resource))
              {
                content = sr.ReadToEnd();
              }
              
              StyleSheets.Add(new ExternalScriptModel
                {
                  Name = field.Name,
                  Content = content
                });
            }
          }
        }
        catch
        {
        }
      }
      
    }

    private void SetKnockoutScripts()
    { 
      var fields = typeof(BhoKnockoutScriptPaths).GetFields();

      foreach (var field in fields)
      {
        
        try
        {
          string content = null;
          using (Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(field.GetValue(null).ToString()))
          {
            if (resource != null)
            {
              using (StreamReader sr = new StreamReader(resource))
              {
                content = sr.ReadToEnd();
              }
              
              KnockoutScripts.Add(new ExternalScriptModel
                {
                  Name = field.Name,
                  Content = content
                });
            }
          }
        }
        catch
        {
        }
      }
      
    }
  }

  /// <summary>
  /// Name and content pair for one loaded resource; Name is the lookup field name, not the manifest
  /// resource name.
  /// </summary>
  public class ExternalScriptModel
  {
    public string Name { get; set; }
    public string Content { get; set; }
  }
}
