/*
 * Serializable description of a form, kept as an XML file inside its own folder in the project.
 * Groups are subfolders holding a .group file named like the folder, and items are .item files
 * directly in the form folder. Open reads the form file, then its groups and items, and Save
 * writes them back. Rename and the item moves shift files on disk, then refresh each child's
 * FileName through the Actualizes… methods. GetViewModel builds the view model and keeps it for
 * the ViewModel property.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;

using DataAccess.CommonBinding;

using Shared.CustomProgress.ViewModel;
using Shared.Other;

using Trainer.CustomAttributes;
using Trainer.Helpers;
using Trainer.Model.Form.Interface;
using Trainer.Model.GroupItems;
using Trainer.Model.Item;
using Trainer.Model.ViewModel;
using Trainer.Settings;

namespace Trainer.Model.Form
{
   [Serializable]
   public sealed class ModelForm
   {
      public const byte MaxAVRFaceplatesCount = 8;

      /// <summary>
      /// Opened once per instance by the field initializer, before the constructor body reads
      /// DefaultSize from it.
      /// </summary>
      TrainerEditorSettings _settings = TrainerEditorSettings.Open();

      [XmlIgnore]
      private IFormViewModel _viewModel = null;

      [XLSheetColumn(1, Header = "Форма")]
      public string Name { get; set; }
      public string Description { get; set; }
      /// <summary>
      /// A public field, so XmlSerializer writes it with the properties.
      /// </summary>
      public Size FormSize;
      /// <summary>
      /// Groups and Items are not serialized; OpenGroups and OpenItems rebuild them from the files
      /// in the form folder.
      /// </summary>
      [XmlIgnore]
      public List<ModelGroup> Groups { get; set; }
      [XmlIgnore]
      public List<ModelFormItem> Items { get; set; }
      public System.Windows.Media.Color FormColor { get; set; }
      public string BackgroundImageFilePath { get; set; }
      public bool ShowBackgroundImage { get; set; }
      public bool IsWindowForm { get; set; }
      public bool UseSelfGroupState { get; set; }
      [Tag]
      public string AlarmConditionSource { get; set; }
      [Tag]
      public string WarningConditionSource { get; set; }
      [Tag]
      public string AckAlarmSource { get; set; }
      [Tag]
      public string AckWarningSource { get; set; }


      [XmlIgnore]
      public IFormViewModel ViewModel
      {
         // Throws until GetViewModel has been called on this instance.
         get
         {
            if (_viewModel == null)
               throw new InvalidOperationException("ModelForm ViewModel is null.");

            return _viewModel;
         }
      }
      /// <summary>
      /// Отдельный путь до файла формы (не сериализуется в файл).
      /// </summary>
      [XmlIgnore]
      public string FileName { get; set; }

      /// <summary>
      /// Private; instances come from New, Open (deserialization) and Copy. The defaults set here
      /// are overwritten by any values read from the file.
      /// </summary>
      ModelForm()
      {
         Name = "Form";
         Description = Name;
         Groups = new List<ModelGroup>();
         Items = new List<ModelFormItem>();

         FormColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#c6c6c6");
         FormSize = _settings.DefaultSize;

         ShowBackgroundImage = false;
         UseSelfGroupState = true;
      }
      /// <summary>
      /// Инициализирует экземпляр класса BaseFormViewModel
      /// </summary>
      /// <param name="project"></param>
      /// <param name="eventsBus"></param>
      /// <returns></returns>
      public IFormViewModel GetViewModel(BaseViewModel project, WeakEventsBus eventsBus)
      {
         // Each call builds a new FormViewModel and replaces the cached one.
         _viewModel = new Model.Form.ViewModel.FormViewModel(this, project, eventsBus);

         return _viewModel;
      }

      /// <summary>
      /// The form file is written only when FileName is set, but groups and items are saved either
      /// way. The progress bar advances once per form.
      /// </summary>
      public void Save(ProgressViewModel progressViewModel = null)
      {
         if (!String.IsNullOrEmpty(FileName))
            SerializeHelperXML.Serialize(this, typeof(ModelForm), FileName);

         foreach (ModelGroup group in Groups)
            group.Save();

         foreach (ModelFormItem item in Items)
            item.Save();

         if (progressViewModel != null)
         {
            progressViewModel.IncrementProgress();
            progressViewModel.Text = Name;
         }
      }

      public ModelForm Copy()
      {
         // FileName is not copied, so the copy's own file is not written until a path is assigned.
         // Groups and items are duplicated through their own Copy.
         ModelForm result = new ModelForm()
         {
            Name = this.Name,
            Description = this.Description,
            FormColor = this.FormColor,
            FormSize = this.FormSize,
            BackgroundImageFilePath = this.BackgroundImageFilePath,
            ShowBackgroundImage = this.ShowBackgroundImage,
            IsWindowForm = this.IsWindowForm,
            UseSelfGroupState = this.UseSelfGroupState,
            AlarmConditionSource = this.AlarmConditionSource,
            WarningConditionSource = this.WarningConditionSource,
            AckAlarmSource = this.AckAlarmSource,
            AckWarningSource = this.AckWarningSource,
         };

         foreach (ModelGroup group in Groups)
            result.Groups.Add(group.Copy());

         foreach (ModelFormItem item in Items)
            result.Items.Add(item.Copy());

         return result;
      }

      /// <summary>
      /// Nothing happens unless the form file exists. The form file is deleted first, then each
      /// group and item, then the folder. Directory.Delete without recursion throws if the folder
      /// is not empty, and any exception stops the remaining steps without being reported.
      /// </summary>
      public void Remove()
      {
         if (File.Exists(FileName))
         {
            try
            {
               File.Delete(FileName);

               foreach (ModelGroup group in Groups)
                  group.Remove();

               foreach (ModelFormItem item in Items)
                  item.Remove();

               Directory.Delete(Path.GetDirectoryName(FileName));
            }
            catch (Exception)
            {
            }
         }
      }

      /// <summary>
      /// For formName "A.ext" this creates the folder projectPath/A, sets Name to "A" and FileName
      /// to projectPath/A/A.ext, and writes the file at once. CreateDirectory does nothing if the
      /// folder already exists.
      /// </summary>
      public static ModelForm New(string projectPath, string formName)
      {
         #region .forms

         string formNameWE = Path.GetFileNameWithoutExtension(formName);

         ModelForm result = new ModelForm()
         {
            Name = formNameWE
         };

         string formPathName = Path.Combine(projectPath, formNameWE);
         Directory.CreateDirectory(formPathName);

         result.FileName = Path.Combine(formPathName, formName);

         result.Save();

         #endregion

         return result;
      }

      /// <summary>
      /// Returns null when filename is empty or the file does not deserialize to a ModelForm. On
      /// success progressViewModel is used and must not be null. Groups and items load only when
      /// the Items stage is allowed; the default allows it.
      /// </summary>
      public static ModelForm Open(string filename, ProgressViewModel progressViewModel, OpenStages openStagesAllowed = OpenStages.Forms | OpenStages.Items)
      {

         ModelForm result = null;
         if (!string.IsNullOrEmpty(filename))
         {
            if (SerializeHelperXML.Deserialize(typeof(ModelForm), filename) is ModelForm form)
            {
               form.FileName = filename;
               result = form;

               progressViewModel.IncrementProgress();
               progressViewModel.Text = form.Name;

               if (openStagesAllowed.HasFlag(OpenStages.Items))
               {
                  result.OpenGroups(progressViewModel);
                  result.OpenItems(progressViewModel);
               }
            }
         }
         return result;
      }

      /// <returns>Форма носит новое имя на диске.</returns>
      public bool Rename(string formName)
      {
         // formName includes the extension. Example: FileName P/A/A.ext and formName B.ext first
         // move the file to P/A/B.ext, then move the folder to P/B, then set FileName to P/B/B.ext
         // and refresh the children's paths.
         if (File.Exists(FileName))
         {
            try
            {
               string formPathName = Path.GetDirectoryName(FileName);

               string newFileName = Path.Combine(formPathName, formName);
               File.Move(FileName, newFileName);

               // The new folder is placed in the project folder (the parent of the form folder)
               // and takes formName without its extension.
               string newDirName = Path.Combine(Path.GetDirectoryName(formPathName), Path.GetFileNameWithoutExtension(formName));
               Directory.Move(formPathName, newDirName);

               FileName = Path.Combine(newDirName, formName);

               ActualizesFileNameGroups();
               ActualizesFileNameItems();
            }
            catch (Exception)
            {
               // папка формы не переименована: файлу формы возвращается старое имя
               if (!File.Exists(FileName))
                  File.Move(Path.Combine(Path.GetDirectoryName(FileName), formName), FileName);
            }
         }
         // True only if the file name ends up equal to formName; a missing file or a failed move
         // gives false.
         return Path.GetFileName(FileName) == formName;
      }

      /// <summary>
      /// Collects group bindings first, then item bindings, in list order.
      /// </summary>
      public TagBinding[] GetAllBindings()
      {
         List<TagBinding> results = new List<TagBinding>();
         foreach (ModelGroup group in Groups)
            results.AddRange(group.GetAllBindings());

         foreach (ModelFormItem item in Items)
            results.AddRange(item.GetAllBindings());

         return results.ToArray();
      }

      /// <summary>
      /// Requires FileName, because the item is created in the form folder; the new item is also
      /// added to Items.
      /// </summary>
      public ModelFormItem NewItem<T>(string itemName) where T : ModelFormItem, new()
      {
         ModelFormItem item = ModelFormItem.New<T>(Path.GetDirectoryName(FileName), itemName);
         Items.Add(item);

         return item;
      }

      public ModelGroup NewGroup(string groupName)
      {
         // Unlike NewItem, the created group is not added to Groups here.
         return ModelGroup.New(Path.GetDirectoryName(FileName), groupName);
      }

      public void OpenGroups(ProgressViewModel progressViewModel)
      {
         // A subfolder counts as a group only if it holds a file ending in ".group" whose name
         // without extension equals the folder name; other folders are skipped. The extension
         // check is case-sensitive.
         IEnumerable<string> directories = Directory.EnumerateDirectories(Path.GetDirectoryName(FileName));
         foreach (string directory in directories)
         {
            string directoryName = Path.GetFileName(directory);
            string groupFile = Directory.EnumerateFiles(directory)
                          .Where(x => Path.GetExtension(x) == ".group")
                          .FirstOrDefault(x => directoryName == Path.GetFileNameWithoutExtension(x));

            if (!String.IsNullOrEmpty(groupFile))
            {
               ModelGroup group = ModelGroup.Open(groupFile, progressViewModel);
               if (group != null)
                  Groups.Add(group);
            }

            // Cancellation is checked after each folder, so loading stops with the groups read so
            // far.
            if (progressViewModel.Canceled)
            {
               return;
            }
         }
      }

      public void OpenItems(ProgressViewModel progressViewModel)
      {
         // Only .item files directly in the form folder are read; files inside group folders
         // belong to the groups. There is no cancellation check here.
         var itemFiles = Directory.EnumerateFiles(Path.GetDirectoryName(FileName))
                       .Where(x => Path.GetExtension(x) == ".item");

         foreach (string itemFile in itemFiles)
         {
            ModelFormItem formItem = ModelFormItem.Open(itemFile, progressViewModel);
            if (formItem != null)
               Items.Add(formItem);
         }
      }

      private void ActualizesFileNameGroups()
      {
         string formPathName = Path.GetDirectoryName(FileName);
         foreach (ModelGroup group in Groups)
         {
            // Each group's folder is taken as the form folder plus group.Name, and the first
            // ".group" file in it becomes the group's path, whatever its name.
            string newGroupFileName = Directory.EnumerateFiles(Path.Combine(formPathName, group.Name))
                                      .FirstOrDefault(x => Path.GetExtension(x) == ".group");
            if (!string.IsNullOrEmpty(newGroupFileName))
               group.FileName = newGroupFileName;

            group.ActualizesFileNameItems();
         }
      }

      private void ActualizesFileNameItems()
      {
         // Item files are matched to Items by name without extension; items with no matching file
         // keep their old path.
         var itemFiles = Directory.EnumerateFiles(Path.GetDirectoryName(FileName))
                       .Where(x => Path.GetExtension(x) == ".item");

         foreach (string itemFile in itemFiles)
         {
            string itemName = Path.GetFileNameWithoutExtension(itemFile);
            ModelFormItem item = Items.FirstOrDefault(x => x.Name == itemName);
            if (item != null)
               item.FileName = itemFile;
         }
      }

      /// <summary>
      /// Each file keeps its name and moves into the group's folder. An exception stops the
      /// remaining moves, but the finally block still refreshes the group's item paths for the
      /// files already moved.
      /// </summary>
      public void MoveItemsToGroup(ModelGroup group, IEnumerable<string> itemFiles)
      {
         if (File.Exists(FileName))
         {
            try
            {
               string groupPathName = Path.Combine(Path.GetDirectoryName(FileName), group.Name);

               foreach (string itemFile in itemFiles)
               {
                  string newItemFileName = Path.Combine(groupPathName, Path.GetFileName(itemFile));
                  File.Move(itemFile, newItemFileName);
               }
            }
            catch (Exception)
            {

            }
            finally
            {
               group.ActualizesFileNameItems();
            }
         }
      }

      /// <returns>Все элементы группы перенесены в папку формы.</returns>
      public bool MoveItemsFromGroup(ModelGroup group)
      {
         // On a name clash the group name and "_" are put in front. Example: group "G" with X.item
         // when X.item already exists in the form folder becomes G_X.item, and the item's view
         // model is renamed to "G_X" and saved before the move.
         if (File.Exists(FileName))
         {
            try
            {
               string formPathName = Path.GetDirectoryName(FileName);
               foreach (ModelFormItem item in group.Items)
               {
                  string itemFile = Path.GetFileName(item.FileName);
                  string newItemFileName = Path.Combine(formPathName, itemFile);

                  if (File.Exists(newItemFileName))
                  {
                     string groupItemName = group.Name + "_" + itemFile;
                     newItemFileName = Path.Combine(formPathName, groupItemName);
                     item.ViewModel.Name = Path.GetFileNameWithoutExtension(groupItemName);
                     item.Save();
                  }

                  File.Move(item.FileName, newItemFileName);
               }
               // True only when every item was moved; an exception or a missing form file gives
               // false, and the form's item paths are refreshed in either case once the form file
               // exists.
               return true;
            }
            catch (Exception)
            {

            }
            finally
            {
               ActualizesFileNameItems();
            }
         }
         return false;
      }
   }
}
