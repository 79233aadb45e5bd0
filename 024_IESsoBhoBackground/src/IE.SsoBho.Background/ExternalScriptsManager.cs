/*
 * Loads embedded resources from the executing assembly once, at construction, into three lists
 * that callers can read but not replace. Each public field of a path class holds a manifest
 * resource name, and the field's name becomes the entry's Name. Scripts and stylesheets are stored
 * as text, and images as base64 CSS data URLs. A null stream or any exception skips that one
 * resource, so a list can hold fewer entries than its path class has fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace CalmeMex.IE.SsoBho.Background
{
	public class ExternalScriptsManager
	{
		public List<ExternalScriptModel> KnockoutScripts { get; private set; }
		public List<ExternalScriptModel> StyleSheets { get; private set; }
		public List<ExternalScriptModel> Images { get; private set; }

		/// <summary>
		/// Chunk size for image reads; it changes only how many reads occur, e.g. 2500 bytes take
		/// reads of 1024, 1024 and 452, then one empty read.
		/// </summary>
		public const int BufferSize = 1024;

		public ExternalScriptsManager() {
			// The lists must exist before the loaders run, since each loader appends to them.
			KnockoutScripts = new List<ExternalScriptModel>();
			StyleSheets = new List<ExternalScriptModel>();
			Images = new List<ExternalScriptModel>();

			SetKnockoutScripts();
			SetStylesheets();
			SetImages();
		}

		private void SetImages()
		{
			// Retrieve images from compiled assembly.
			foreach (FieldInfo propertyInfo in typeof(BhoIconPaths).GetFields())
			{
				try
				{
					List<byte> totalBytes = new List<byte>();

					// GetValue(null) reads the static field; a non-string value makes the cast
					// throw, which the catch below absorbs.
					using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream((string)propertyInfo.GetValue(null)))
					{
						if (stream != null)
						{
							using (var reader = new BinaryReader(stream))
							{
								byte[] bytes = reader.ReadBytes(BufferSize);

								// ReadBytes returns an empty array only at end of stream, which
								// ends the loop.
								while (bytes.Length != 0)
								{
									totalBytes.AddRange(bytes);

									bytes = reader.ReadBytes(BufferSize);
								}
							}

							string base64String = Convert.ToBase64String(totalBytes.ToArray());

							// Always labelled as PNG and wrapped in url(...), so Content can be
							// used directly as a CSS value.
							Images.Add(new ExternalScriptModel { Name = propertyInfo.Name, Content = $"url(data:image/png;base64,{base64String})" });
						}
					}
				}
				catch
				{
					// Do nothing, skip failed image
				}
			}
		}

		private void SetStylesheets()
		{
			// Retrieve stylesheets from compiled assembly.
			foreach (FieldInfo propertyInfo in typeof(BhoStyleSheetsPaths).GetFields())
			{
				try 
				{
					string content = null;

					using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream((string)propertyInfo.GetValue(null)))
					{
						if(stream != null)
						{
							using (StreamReader reader = new StreamReader(stream))
							{
								content = reader.ReadToEnd();
							}

							StyleSheets.Add(new ExternalScriptModel { Name = propertyInfo.Name, Content = content });
						}
					}
				}
				catch
				{
					// Do nothing, skip failed stylesheet
				}
			}
		}

		private void SetKnockoutScripts()
		{
			// Retrieve knockout scripts from compiled assembly.
			foreach (FieldInfo propertyInfo in typeof(BhoKnockoutScriptPaths).GetFields())
			{
				try
				{
					string content = null;

					using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream((string)propertyInfo.GetValue(null)))
					{
						if(stream != null)
						{
							using (StreamReader reader = new StreamReader(stream))
							{
								content = reader.ReadToEnd();
							}

							KnockoutScripts.Add(new ExternalScriptModel { Name = propertyInfo.Name, Content = content });
						}
					}
				}
				catch
				{
					// Do nothing, skip failed script
				}
			}
		}
	}
}
