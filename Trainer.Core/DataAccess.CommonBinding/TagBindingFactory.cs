/*
 * Keeps one static registry of TagBinding objects keyed by Source, and the first binding stored
 * for a key is kept. OpenBindings clears the registry and loads the ".bindings" container files.
 * It reads the separate ".binding" files only when the containers yield nothing.
 * SaveBindingContainers writes the registry back, grouped into containers by the start of each
 * source name. All paths come from BindingsDirectory, which follows
 * CommonSettings.ProjectDirectory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Shared.Other;
using Trainer.Settings.Common;

namespace DataAccess.CommonBinding
{
	public static class TagBindingFactory
	{
		private static Dictionary<string, TagBinding> _storage = new Dictionary<string, TagBinding>();
		private static string _bindingsDirectory = string.Empty;

		public static string BindingsDirectory
		{
			get
			{
				// The path is rebuilt on each call, so a changed project directory is picked up
				// and its folder is created once.
				if (_bindingsDirectory != Path.Combine(CommonSettings.ProjectDirectory, "Bindings"))
				{
					_bindingsDirectory = Path.Combine(CommonSettings.ProjectDirectory, "Bindings");
					if (!Directory.Exists(_bindingsDirectory))
					{
						Directory.CreateDirectory(_bindingsDirectory);
					}
				}
				return _bindingsDirectory;
			}
		}

		public static void Add(string source)
		{
			if (!string.IsNullOrEmpty(source))
			{
				// An existing key keeps its binding, so earlier handlers and values survive
				// repeated adds.
				if (!_storage.ContainsKey(source))
				{
					var binding = new TagBinding
					{
						Source = source
					};
					_storage.Add(source, binding);
				}
			}
		}

		public static TagBinding Get(string source)
		{
			if (!string.IsNullOrEmpty(source) && _storage.ContainsKey(source))
			{
				return _storage[source];
			}
			return null;
		}

		/// <summary>
		/// Returns the existing binding or a new one with only Source set; an empty or null source
		/// gives null.
		/// </summary>
		public static TagBinding GetOrAdd(string source)
		{
			if (!string.IsNullOrEmpty(source))
			{
				Add(source);
				return _storage[source];
			}

			return null;
		}

		public static void OpenBindings()
		{
			_storage.Clear();
			LoadBindingContainers();

			// Separate files are read only when no container file contributed a binding.
			if (_storage.Count == 0)
			{
				LoadBindingFiles();
			}
		}

		private static void LoadBindingContainers()
		{
			var files = Directory.EnumerateFiles(BindingsDirectory)
				.Where(file => Path.GetExtension(file) == ".bindings");
			foreach (var file in files)
			{
				// A file that does not deserialize to a list of bindings is skipped.
				if (SerializeHelperXML.Deserialize(typeof(List<TagBinding>), file) is List<TagBinding> tagBindings)
				{
					foreach (var tagBinding in tagBindings)
					{
						Add(tagBinding);
					}
				}
			}
		}

		[Obsolete("This is old method for loadings separetely files with binding")]
		private static void LoadBindingFiles()
		{
			var files = Directory.EnumerateFiles(BindingsDirectory)
				.Where(file => Path.GetExtension(file) == ".binding");
			foreach (var file in files)
			{
				if (SerializeHelperXML.Deserialize(typeof(TagBinding), file) is TagBinding tagBinding)
				{
					// Records the path so that Save writes the binding back to the file it came
					// from.
					tagBinding.FileName = file;
					Add(tagBinding);
				}
			}
		}

		private static void Add(TagBinding tagBinding)
		{
			// Among duplicate sources, whichever file is read first wins.
			if (!_storage.ContainsKey(tagBinding.Source))
			{
				_storage.Add(tagBinding.Source, tagBinding);
			}
		}

		public static void SaveBindingContainers()
		{
			// Example keys: "A.B" goes to container "A", and "A.B.C.D" goes to "A.B", written as
			// "A.B.bindings".
			var bindingLookup = _storage.Values.ToLookup(ToBindingLookupKey);
			foreach (var containerGroup in bindingLookup)
			{
				var containerName = Path.Combine(BindingsDirectory, $"{containerGroup.Key}.bindings");
				SerializeHelperXML.Serialize(containerGroup.ToList(), typeof(List<TagBinding>), containerName);
			}
		}

		[Obsolete("This is old method for writing separetely files with binding")]
		public static void SaveBindingFiles()
		{
			foreach (var tagBinding in _storage.Values)
			{
				if (string.IsNullOrEmpty(tagBinding.FileName))
				{
					// Bindings without a file get one named after their Source inside
					// BindingsDirectory.
					tagBinding.FileName = Path.Combine(BindingsDirectory, $"{tagBinding.Source}.binding");
				}
				tagBinding.Save();
			}
		}

		private static string ToBindingLookupKey(TagBinding binding)
		{
			var points = binding.Source.Split('.');
			// A single-segment source such as "A" takes the Take(2) path and still yields "A".
			if (points.Length == 2)
			{
				return points[0];
			}

			var pointsUnit = binding.Source
				.Split('.')
				.Take(2);
			return string.Join(".", pointsUnit);
		}
	}
}
