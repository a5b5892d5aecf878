/*
 * Holds the project-level settings that are serialized to the project's XML file, and ties them to
 * the form files on disk. The project file lives in a folder named after itself, and each form is
 * stored in a subfolder with a same-named .form file. New creates that layout and saves it.
 * OpenAsync deserializes the file, fills zero-valued settings, opens tag bindings and loads the
 * forms. Save and SaveAsync stamp the app version into Extension before writing the XML and then
 * each form. GetViewModel must be called before ViewModel is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using Trainer.CustomAttributes;
using Trainer.Helpers;
using Trainer.Model.Form;
using Shared.CustomProgress.ViewModel;
using Shared.FontOptions;
using Shared.Other;
using Trainer.Model.Project.Interface;
using Trainer.MQ.Connection;
using Trainer.MQ.Connection.Wpf.ViewModel;
using DataAccess.CommonBinding;
using DataAccess.MongoDb.Connection;
using DataAccess.MongoDb.Connection.Wpf.ViewModel;
using DataAccess.OpcConnection;
using DataAccess.OpcConnection.Wpf.ViewModel;
using DataAccess.ViewService;
using Trainer.Model.Project.ViewModel;
using System.Windows.Threading;
using Trainer.Settings.Common;

namespace Trainer.Model.Project
{
    [Serializable]
    public class ModelProject
    {
        [XmlIgnore]
        private IProjectViewModel _viewModel;
        [XmlIgnore]
        private static readonly string _appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public string Name { get; set; }
        public bool UsingFullPaths { get; set; }
        public float Pulse { get; set; }
        public byte MaxShowedFaceplates { get; set; }
        public byte MaxPinnedFaceplates { get; set; }

        public bool IsEnabledTrend { get; set; }
        public uint TrendDuration { get; set; }
        public uint AlarmsDepthStorage { get; set; }
        public List<FuncKey> FuncKeys { get; set; }
        public bool IsEnabledOfLoadingLogics { get; set; }
        public bool ShowOnlyUnacknowledgedAlarms { get; set; }
        public bool IsLockedItems { get; set; }
        [Tag]
        public string ModelPreparationFlagSource { get; set; }
        [Tag]
        public string UserTaskSource { get; set; }
        [Tag]
        public string CurrentTaskTimeSecondsSource { get; set; }
        [Tag]
        public string ClearMessagesInvokerSource { get; set; }

        public NumberDecimalSeparators NumberDecimalSeparator { get; set; }

        public OpcConnectionDetails OpcConnection { get; set; }
        public MqConnectionDetails MqConnection { get; set; }
        public DataAccessEngineType ConnectionType { get; set; }
        public bool UseLocalFileDbForMessages { get; set; }
        public MongoDBConnectionDetails MessagesDbConnection { get; set; }
        public int ReadInterval { get; set; }
        public int TrendStorageMaximumSizeInMb { get; set; }

        /// <summary>
        /// Grid cells with Row and Column. Only cells inside TopScreensRows by TopScreensColumns
        /// count toward the license code.
        /// </summary>
        public List<TopScreenModel> TopScreens { get; set; }
        public int TopScreensRows { get; set; }
        public int TopScreensColumns { get; set; }
        public FontOptionsModel TopScreensFont { get; set; }
        public FontOptionsModel TopScreensGroupIndicatorFont { get; set; }

        public int TopScreensRowHeight { get; set; }
        public int TopScreensCellWidth { get; set; }
        public int TopScreensIndicatorWidth { get; set; }

        public ProjectExtension Extension { get; set; }
        [XmlIgnore]
        public List<ModelForm> Forms { get; set; }
        [XmlIgnore]
        public virtual IProjectViewModel ViewModel
        {
            get
            {
                if (_viewModel == null)
                {
                    // Reading this before GetViewModel fails instead of returning null.
                    throw new InvalidOperationException("ModelProject ViewModel is null.");
                }

                return _viewModel;
            }
        }
        [XmlIgnore]
        public string FileName { get; set; }
        [XmlIgnore]
        public static string AppVersion => _appVersion;

        /// <summary>
        /// Defaults for a brand-new project; New is the only factory shown that calls it.
        /// </summary>
        private ModelProject()
        {
            Name = "Project";
            Forms = new List<ModelForm>();
            Pulse = 2.0f;
            MaxShowedFaceplates = 4;
            MaxPinnedFaceplates = 6;

            IsEnabledTrend = true;
            TrendDuration = 5;
            AlarmsDepthStorage = 240;
            ReadInterval = 1000;
            TrendStorageMaximumSizeInMb = 1024;

            FuncKeys = new List<FuncKey>();
            ShowOnlyUnacknowledgedAlarms = true;
            OpcConnection = new OpcConnectionDetails();
            MqConnection = new MqConnectionDetails();
            ConnectionType = DataAccessEngineType.OPC;
            UseLocalFileDbForMessages = true;
            MessagesDbConnection = new MongoDBConnectionDetails();
            TopScreens = new List<TopScreenModel>();
            TopScreensRows = 5;
            TopScreensColumns = 5;
            // FontWeight.ToString gives the weight's name, so the font weight is stored as text
            // such as "Bold".
            TopScreensFont = new FontOptionsModel { Size = 14, Weight = FontWeights.Bold.ToString() };
            TopScreensGroupIndicatorFont = new FontOptionsModel { Size = 14, Weight = FontWeights.Bold.ToString() };
            TopScreensRowHeight = 21;
            TopScreensCellWidth = 330;
            TopScreensIndicatorWidth = 21;
            Extension = new ProjectExtension();
        }

        /// <summary>
        /// Builds a fresh ProjectViewModel on every call and replaces the cached one, so ViewModel
        /// always returns the most recently created instance.
        /// </summary>
        public IProjectViewModel GetViewModel(WeakEventsBus eventsBus)
        {
            _viewModel = new ProjectViewModel(this, eventsBus);
            return _viewModel;
        }

        public void Save()
        {
            // Stamping happens before writing, so the saved file records the running app version,
            // which IsVersionCompatibility checks later.
            Extension.VersionUpdate();
            // With no FileName the project XML is skipped, but the forms below are still saved.
            if (!string.IsNullOrEmpty(FileName))
            {
                SerializeHelperXML.Serialize(this, typeof(ModelProject), FileName);
            }

            foreach (var form in Forms)
            {
                // Saves synchronously on the calling thread and passes no progress object.
                form.Save(null);
            }
        }

        /// <summary>
        /// Save project and form item
        /// </summary>
        public async Task SaveAsync(ProgressViewModel progressViewModel)
        {
            // Unlike Save, this also writes the binding containers and reports progress. Forms are
            // saved one at a time on long-running tasks that are awaited in turn.
            Extension.VersionUpdate();
            if (!string.IsNullOrEmpty(FileName))
            {
                SerializeHelperXML.Serialize(this, typeof(ModelProject), FileName);
            }

            TagBindingFactory.SaveBindingContainers();

            progressViewModel.Progress = 0;
            // The progress maximum is the number of forms; advancing Progress is left to each
            // form's Save.
            progressViewModel.Maximum = Forms.Count;
            progressViewModel.ShowProgress = true;
            foreach (var form in Forms)
            {
                await Task.Factory.StartNew(
                    () => form.Save(progressViewModel),
                    TaskCreationOptions.LongRunning);
                // Cancellation is checked only after a form finishes, so the form being saved
                // completes and the remaining forms are skipped.
                if (progressViewModel.Canceled)
                {
                    break;
                }
            }

            // Runs whether the loop completed or was canceled.
            progressViewModel.ShowProgress = false;
        }

        /// <summary>
        /// Turns the chosen file path into a project folder. For example, "D:\work\Plant.xml"
        /// yields the folder "D:\work\Plant", the file "D:\work\Plant\Plant.xml" and the Name
        /// "Plant". CreateDirectory does nothing if the folder already exists.
        /// </summary>
        public static ModelProject New(string filename)
        {
            var project = new ModelProject();
            var projectPath = Path.GetDirectoryName(filename);
            var projectFilename = Path.GetFileNameWithoutExtension(filename);
            var pathForFilename = Path.Combine(projectPath, projectFilename);
            Directory.CreateDirectory(pathForFilename);

            var newFilename = Path.Combine(pathForFilename, Path.GetFileName(filename));
            // Sets process-wide state that other code reads as the current project folder, before
            // the bindings are opened.
            CommonSettings.ProjectDirectory = pathForFilename;
            TagBindingFactory.OpenBindings();
            project.FileName = newFilename;
            project.Name = projectFilename;
            // Writes the initial XML right away, so the project exists on disk with its default
            // settings.
            project.Save();
            return project;
        }

        /// <summary>
        /// Returns null when filename is empty or the file does not deserialize to a ModelProject.
        /// Otherwise it returns the project, with its forms loaded only if openStagesAllowed
        /// includes Forms.
        /// </summary>
        public static async Task<ModelProject> OpenAsync(
            string filename,
            ProgressViewModel progressViewModel,
            OpenStages openStagesAllowed = OpenStages.All
        )
        {
            ModelProject project = null;
            if (!string.IsNullOrEmpty(filename))
            {
                var result = SerializeHelperXML.Deserialize(typeof(ModelProject), filename) as ModelProject;
                if (result != null)
                {
                    // A zero here is treated as unset and replaced with the same defaults the
                    // constructor uses, 5 and 240.
                    if (result.TrendDuration == 0)
                    {
                        result.TrendDuration = 5;
                    }

                    if (result.AlarmsDepthStorage == 0)
                    {
                        result.AlarmsDepthStorage = 240;
                    }

                    // FileName is excluded from the XML, so it is restored from the path that was
                    // opened.
                    result.FileName = filename;
                    project = result;

                    // Binding containers must be loaded here in case they are needed for open forms
                    TagBindingFactory.OpenBindings();

                    // Forms load
                    if (openStagesAllowed.HasFlag(OpenStages.Forms))
                    {
                        await project.OpenFormsAsync(progressViewModel, openStagesAllowed);
                    }
                }
            }

            return project;
        }

        public ModelForm NewForm(string formName)
        {
            var projectPath = Path.GetDirectoryName(FileName);
            return ModelForm.New(projectPath, formName);
        }

        public async Task OpenFormsAsync(
            ProgressViewModel progressViewModel,
            OpenStages openStagesAllowed = OpenStages.All
        )
        {
            progressViewModel.Progress = 0;
            // The maximum counts the files from GetCountFiles, not the forms. Progress is
            // therefore measured in files.
            progressViewModel.Maximum = GetCountFiles();
            progressViewModel.ShowProgress = true;

            // Loading runs on a long-running task so the caller's thread stays free. Forms is
            // filled from that background thread.
            await Task.Factory.StartNew(() => OpenForms(progressViewModel, openStagesAllowed), TaskCreationOptions.LongRunning);

            progressViewModel.ShowProgress = false;
        }

        public void OpenForms(ProgressViewModel progressViewModel, OpenStages openStagesAllowed = OpenStages.All)
        {          
            // Only immediate subfolders are scanned. A folder yields a form only if it contains a
            // file named after it with the exact ".form" extension, for example "Pump\Pump.form".
            // The name comparisons are case-sensitive.
            var projectPath = Path.GetDirectoryName(FileName);
            var directories = Directory.EnumerateDirectories(projectPath);
            foreach (var directory in directories)
            {
                var directoryName = Path.GetFileName(directory);
                var file = Directory
                    .EnumerateFiles(directory)
                    .Where(e => Path.GetExtension(e) == ".form")
                    .FirstOrDefault(e => directoryName == Path.GetFileNameWithoutExtension(e));
                if (!string.IsNullOrEmpty(file))
                {
                    var formModel = ModelForm.Open(file, progressViewModel, openStagesAllowed);
                    // Forms that fail to open (null) are skipped silently.
                    if (formModel != null)
                    {
                        Forms.Add(formModel);
                    }
                }

                // Cancellation is checked after each folder, so the folder in progress finishes
                // first.
                if (progressViewModel.Canceled)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// projectPath is the project file's path. The method looks in that file's folder for a
        /// subfolder named formFilename that holds formFilename + ".form", and returns false if
        /// either is missing.
        /// </summary>
        public static bool IsExistFormFile(string projectPath, string formFilename)
        {
            var containerPath = Path.GetDirectoryName(projectPath);
            var formDirectory =
                Directory.EnumerateDirectories(containerPath).FirstOrDefault(formPath => Path.GetFileName(formPath) == formFilename);
            if (!string.IsNullOrEmpty(formDirectory))
            {
                var folderContent = Directory.EnumerateFiles(formDirectory);
                var formFilenameWithExtension = formFilename + ".form";
                return folderContent.Any(e => Path.GetFileName(e) == formFilenameWithExtension);
            }

            return false;
        }

        /// <summary>
        /// Matches the name without its extension, so "logo" matches "logo.png" or "logo.bmp". A
        /// missing folder returns false instead of throwing.
        /// </summary>
        public static bool IsExistImageFile(string imageDirectoryPath, string imageFilename)
        {
            if (!Directory.Exists(imageDirectoryPath))
            {
                return false;
            }
            var filenames = Directory.EnumerateFiles(imageDirectoryPath);
            return filenames.Any(e => Path.GetFileNameWithoutExtension(e) == imageFilename);
        }

        /// <summary>
        /// Counts two levels only. Each form folder contributes its .form and .item files, and each
        /// of its subfolders contributes .group and .item files. For example, Pump.form with 2
        /// items, plus a subfolder with 1 group and 3 items, gives 1 + 2 + 1 + 3 = 7.
        /// </summary>
        private int GetCountFiles()
        {
            int result = 0;
            var projectPath = Path.GetDirectoryName(FileName);
            var directories = Directory.EnumerateDirectories(projectPath);
            foreach (var directory in directories)
            {
                result += Directory.EnumerateFiles(directory)
                    .Where(e => Path.GetExtension(e) == ".form" || Path.GetExtension(e) == ".item")
                    .Count();

                var childDirectories = Directory.EnumerateDirectories(directory);
                foreach (var childDirectory in childDirectories)
                {
                    result += Directory.EnumerateFiles(childDirectory)
                        .Where(e => Path.GetExtension(e) == ".group" || Path.GetExtension(e) == ".item")
                        .Count();
                }
            }

            return result;
        }

        /// <summary>
        /// Discards the existing keys and creates twelve new ones, F1 through F12 in order, with
        /// every other FuncKey property left at its default.
        /// </summary>
        public void InitFuncKeys()
        {
            FuncKeys.Clear();
            var func01 = new FuncKey() { KeyValue = System.Windows.Input.Key.F1 };
            var func02 = new FuncKey() { KeyValue = System.Windows.Input.Key.F2 };
            var func03 = new FuncKey() { KeyValue = System.Windows.Input.Key.F3 };
            var func04 = new FuncKey() { KeyValue = System.Windows.Input.Key.F4 };
            var func05 = new FuncKey() { KeyValue = System.Windows.Input.Key.F5 };
            var func06 = new FuncKey() { KeyValue = System.Windows.Input.Key.F6 };
            var func07 = new FuncKey() { KeyValue = System.Windows.Input.Key.F7 };
            var func08 = new FuncKey() { KeyValue = System.Windows.Input.Key.F8 };
            var func09 = new FuncKey() { KeyValue = System.Windows.Input.Key.F9 };
            var func10 = new FuncKey() { KeyValue = System.Windows.Input.Key.F10 };
            var func11 = new FuncKey() { KeyValue = System.Windows.Input.Key.F11 };
            var func12 = new FuncKey() { KeyValue = System.Windows.Input.Key.F12 };

            FuncKeys.Add(func01);
            FuncKeys.Add(func02);
            FuncKeys.Add(func03);
            FuncKeys.Add(func04);
            FuncKeys.Add(func05);
            FuncKeys.Add(func06);
            FuncKeys.Add(func07);
            FuncKeys.Add(func08);
            FuncKeys.Add(func09);
            FuncKeys.Add(func10);
            FuncKeys.Add(func11);
            FuncKeys.Add(func12);
        }

        public bool ExtensionIdVerificationIsSuccess()
        {
            // Recomputes the code from the current name, grid size, placed screens and sources,
            // then compares it with the stored Id using a case-sensitive ordinal match. GetCode
            // produces uppercase hex, so an Id stored in lowercase never matches.
            return Extension.GetCode(this).Equals(Extension.Id);
        }

        /// <summary>
        /// Pre-Add Whole binding to TagBindingFactory based on Selected DataAccess 
        /// </summary>
        public async Task AddAllBindingsToFactoryAsync()
        {
            // Adds every source name that the current connection reports to the factory.
            // Connection types other than OPC and MQ add nothing.
            var sources = await FetchAllDataAccessSourcesAsync();
            foreach (var source in sources)
            {
                TagBindingFactory.Add(source);
            }
        }

        /// <summary>
        /// Fetch all bindings based on Selected DataAccess 
        /// </summary>
        private async Task<List<string>> FetchAllDataAccessSourcesAsync()
        {
            switch (ConnectionType)
            {
                case DataAccessEngineType.OPC:
                    return await ViewServiceContext.FetchAllDataAccessSourcesAsync(OpcConnection);
                case DataAccessEngineType.MQ:
                    return await ViewServiceContext.FetchAllDataAccessSourcesAsync(MqConnection);
                default:
                    return new List<string>();
            }
        }
    }

    /// <summary>
    /// Helpers for building the byte buffer that ProjectExtension hashes and for rendering the
    /// hash.
    /// </summary>
    public static class HelperExtensions
    {
        public static void AddString(this List<byte> buffer, string field)
        {
            // Fields are appended with no separator, so "ab" + "c" and "a" + "bc" produce the same
            // bytes. Non-ASCII text is encoded by whatever Encoding.Default is on the running
            // runtime.
            var bytes = System.Text.Encoding.Default.GetBytes(field);
            buffer.AddRange(bytes);
        }

        public static string ToHex(this byte[] bytes, bool lowerCase = true)
        {
            // A null array returns null; an empty array returns an empty string.
            if (bytes == null)
            {
                return null;
            }

            var builder = new System.Text.StringBuilder();
            // Each byte becomes exactly two hex digits, so { 0x0A, 0xFF } gives "0aff" in
            // lowercase or "0AFF" in uppercase.
            var format = lowerCase ? "x2" : "X2";
            for (var i = 0; i < bytes.Length; i++)
            {
                builder.Append(bytes[i].ToString(format));
            }

            return builder.ToString();
        }
    }
}
