using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using DataAccess.CommonBinding;

using Shared.CustomProgress.ViewModel;
using Shared.Other;

using Trainer.Helpers;
using Trainer.Model.GroupItems.ViewModel;
using Trainer.Model.Item;
using Trainer.Model.ViewModel;

namespace Trainer.Model.GroupItems
{
    /// <summary>
    /// Группа элементов формы: папка «Имя» в папке формы с файлом «Имя.group» и файлами её элементов.
    /// </summary>
    [Serializable]
    public sealed class ModelGroup
    {
        [XmlIgnore]
        private GroupViewModel _viewModel;

        /// <summary>
        /// Имя группы (и её папки).
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Элементы группы (файлы *.item рядом с файлом группы).
        /// </summary>
        [XmlIgnore]
        public List<ModelFormItem> Items { get; set; } = new List<ModelFormItem>();

        /// <summary>
        /// Файл группы.
        /// </summary>
        [XmlIgnore]
        public string FileName { get; set; }

        /// <summary>
        /// Модель представления (создаётся в GetViewModel).
        /// </summary>
        [XmlIgnore]
        public GroupViewModel ViewModel => _viewModel ?? throw new InvalidOperationException("ModelGroup ViewModel is null.");

        private ModelGroup()
        {
            Name = "Group";
        }

        /// <summary>
        /// Создаёт модель представления группы и её элементов.
        /// </summary>
        public GroupViewModel GetViewModel(BaseViewModel project, WeakEventsBus eventsBus)
        {
            _viewModel = new GroupViewModel(this, project, eventsBus);
            return _viewModel;
        }

        /// <summary>
        /// Создаёт группу в папке формы.
        /// </summary>
        /// <param name="formPath">Папка формы.</param>
        /// <param name="groupFileName">Имя файла группы («Имя.group»).</param>
        public static ModelGroup New(string formPath, string groupFileName)
        {
            string name = Path.GetFileNameWithoutExtension(groupFileName);
            string groupPath = Path.Combine(formPath, name);
            Directory.CreateDirectory(groupPath);

            var result = new ModelGroup { Name = name, FileName = Path.Combine(groupPath, groupFileName) };
            result.Save();
            return result;
        }

        /// <summary>
        /// Загружает группу и её элементы.
        /// </summary>
        /// <returns>Группа или null, если файл не прочитан.</returns>
        public static ModelGroup Open(string fileName, ProgressViewModel progressViewModel)
        {
            if (SerializeHelperXML.Deserialize(typeof(ModelGroup), fileName) is not ModelGroup group)
            {
                return null;
            }

            group.FileName = fileName;
            progressViewModel.IncrementProgress();
            progressViewModel.Text = group.Name;

            foreach (string itemFile in Directory.EnumerateFiles(Path.GetDirectoryName(fileName)).Where(x => Path.GetExtension(x) == ".item"))
            {
                ModelFormItem item = ModelFormItem.Open(itemFile, progressViewModel);
                if (item != null)
                {
                    group.Items.Add(item);
                }
            }
            return group;
        }

        /// <summary>
        /// Сохраняет группу и её элементы.
        /// </summary>
        public void Save()
        {
            if (!string.IsNullOrEmpty(FileName))
            {
                SerializeHelperXML.Serialize(this, typeof(ModelGroup), FileName);
            }

            foreach (ModelFormItem item in Items)
            {
                item.Save();
            }
        }

        /// <summary>
        /// Копия группы с копиями элементов (без файлов).
        /// </summary>
        public ModelGroup Copy()
        {
            return new ModelGroup { Name = Name, Items = Items.Select(e => e.Copy()).ToList() };
        }

        /// <summary>
        /// Удаляет файлы группы, её элементов и её папку.
        /// </summary>
        public void Remove()
        {
            foreach (ModelFormItem item in Items)
            {
                item.Remove();
            }

            if (File.Exists(FileName))
            {
                File.Delete(FileName);
            }

            string groupPath = Path.GetDirectoryName(FileName);
            if (Directory.Exists(groupPath))
            {
                Directory.Delete(groupPath, true);
            }
        }

        /// <summary>
        /// Привязки всех элементов группы.
        /// </summary>
        public TagBinding[] GetAllBindings()
        {
            return Items.SelectMany(e => e.GetAllBindings()).ToArray();
        }

        /// <summary>
        /// Обновляет пути файлов элементов по содержимому папки группы (после переноса файлов).
        /// </summary>
        public void ActualizesFileNameItems()
        {
            foreach (string itemFile in Directory.EnumerateFiles(Path.GetDirectoryName(FileName)).Where(x => Path.GetExtension(x) == ".item"))
            {
                ModelFormItem item = Items.FirstOrDefault(x => x.Name == Path.GetFileNameWithoutExtension(itemFile));
                if (item != null)
                {
                    item.FileName = itemFile;
                }
            }
        }
    }
}
