using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DataAccess.CommonBinding;
using DataAccess.CommonBinding.ViewModel.Design;
using WelraDor.CurrentTrends.Component.Wpf;
using Shared.MvvmHelpers;
using Shared.Reflection.Helpers;
using System.Windows.Input;
using System.Windows.Media;
using Trainer.Alarm.Controls.Interfaces;
using Trainer.Alarm.Storage;
using Trainer.CustomAttributes;
using Trainer.Faceplates.Base.Interfaces;
using Trainer.GroupIndicator.ViewModels.Design;
using Trainer.Model;
using Trainer.Model.Valves;
using Enum = System.Enum;
using DataAccess.CommonBinding.ViewModel;

namespace Trainer.Faceplates.Base.ViewModel.Design
{
   /// <summary>
   /// Design-time view model that fills the faceplate properties with fixed sample values for XAML
   /// previews. Its command handlers have empty bodies.
   /// </summary>
   public class BaseControlProcessViewModelDesign : IChangeValuePropertiesViewModel
   {
      #region Поля

      #endregion

      #region Свойства

      #region Общие

      /// <summary>
      /// Заголовок
      /// </summary>
      public String Title { get; protected set; }
      /// <summary>
      /// Наименование
      /// </summary>
      public String Name { get; set; }
      /// <summary>
      /// Описание
      /// </summary>
      public String Description { get; set; }
      /// <summary>
      /// Модель индикатора группы
      /// </summary>
      public GroupIndicatorViewModelDesign GroupIndicator { get; private set; }
      /// <summary>
      /// Выбранная основная страница
      /// </summary>
      public Boolean SelectedHomePage { get; set; }
      /// <summary>
      /// Выбрана страница с параметрами
      /// </summary>
      public Boolean SelectedParametersPage { get; set; }
      /// <summary>
      /// Выбрана страница с уставками
      /// </summary>
      public Boolean SelectedLimitsPage { get; set; }
      /// <summary>
      /// Выбрана страница трендов
      /// </summary>
      public Boolean SelectedTrendsPage { get; set; }
      /// <summary>
      /// Разрешена ли страница уставок
      /// </summary>
      public virtual Boolean IsAllowedLimitsPage { get { return false; } }
      /// <summary>
      /// Разрешена ли страница параметров
      /// </summary>
      public virtual Boolean IsAllowedParametersPage { get { return false; } }
      /// <summary>
      /// Разрешена ли страница трендов
      /// </summary>
      public virtual Boolean IsAllowedTrendsPage { get { return false; } }
      /// <summary>
      /// Изменяемый ли режим
      /// </summary>
      public Boolean IsModeChangable { get; set; }
      /// <summary>
      /// Сигнализация логирования определена
      /// </summary>
      public Boolean IsEnabledAlarmsLog { get; set; }
      /// <summary>
      /// Привязка к входному значению
      /// </summary>
      public TagBindingViewModelDesign PVBinding { get; set; }
      /// <summary>
      /// Привязка к значению уставки
      /// </summary>
      public TagBindingViewModelDesign SVBinding { get; set; }
      /// <summary>
      /// Привязка к управляющему значению в процентах
      /// </summary>
      public TagBindingViewModelDesign MVBinding { get; set; }
      /// <summary>
      /// Привязка к параметру для отображения признака инициативного отключения
      /// </summary>
      public TagBindingViewModelDesign MDBinding { get; set; }
      /// <summary>
      /// Привязка к параметру для отображения признака ручного ввода
      /// </summary>
      public TagBindingViewModelDesign MOSBinding { get; set; }
      /// <summary>
      /// Ручная ИД
      /// </summary>
      public TextDiscreteStateViewModel MANMode { get; set; }
      /// <summary>
      /// Автоматическая ИД
      /// </summary>
      public TextDiscreteStateViewModel AUTOMode { get; set; }
      /// <summary>
      /// ИД Каскадного режима
      /// </summary>
      public TextDiscreteStateViewModel CASMode { get; set; }

      /// <summary>
      /// Элементы ИД контура
      /// </summary>
      public List<TextDiscreteStateViewModel> ModeItems { get; set; }

      /// <summary>
      /// Выбранный режим
      /// </summary>
      public TextDiscreteStateViewModel SelectedMode { get; set; }
      /// <summary>
      /// В режиме Ручного управления
      /// </summary>
      public virtual Boolean IsManModeSelected { get { return SelectedMode == MANMode && !IsLocalModeSelected && !IsDetachModeSelected; } }
      /// <summary>
      /// В режиме автоматического управления
      /// </summary>
      public virtual Boolean IsAutoModeSelected { get { return SelectedMode == AUTOMode && !IsLocalModeSelected && !IsDetachModeSelected; } }
      /// <summary>
      /// В каскадном режиме
      /// </summary>
      public virtual Boolean IsCasModeSelected { get { return SelectedMode == CASMode && !IsLocalModeSelected && !IsDetachModeSelected; } }

      #endregion

      #region Задвижки и управляемые устройства

      /// <summary>
      /// Цвет библиотечной команды "Открыть"
      /// </summary>
      public Color OpenCommandColor { get; set; }
      /// <summary>
      /// Цвет библиотечной команды "Закрыть"
      /// </summary>
      public Color CloseCommandColor { get; set; }
      /// <summary>
      /// Цвет библиотечной команды "Стоп"
      /// </summary>
      public Color StopCommandColor { get; set; }
      /// <summary>
      /// Цвет библиотечной команды "Отключить из техпроцесса"
      /// </summary>
      public Color DetachCommandColor { get; set; }
      /// <summary>
      /// Текст библиотечной команды "Открыть"
      /// </summary>
      public String OpeningText { get; set; }
      /// <summary>
      /// Текст библиотечной команды "Закрыть"
      /// </summary>
      public String ClosingText { get; set; }
      /// <summary>
      /// Текст библиотечной команды "Стоп"
      /// </summary>
      public String StoppingText { get; set; }
      /// <summary>
      /// Текст пустой библиотечной команды "Нет команды"
      /// </summary>
      public String NoCommandText { get; set; }
      /// <summary>
      /// Привязка к параметру отображения режима управления
      /// </summary>
      public TagBindingViewModelDesign RModeBinding { get; set; }
      /// <summary>
      /// Режим "Дистанционный"
      /// </summary>
      public TextDiscreteStateViewModel RemoteMode { get; set; }
      /// <summary>
      /// Режим "Местный"
      /// </summary>
      public TextDiscreteStateViewModel LocalMode { get; set; }
      /// <summary>
      /// Режим "Отключить из техпроцесса"
      /// </summary>
      public TextDiscreteStateViewModel DetachMode { get; set; }
      /// <summary>
      /// Элементы ИД контура
      /// </summary>
      public List<TextDiscreteStateViewModel> RModeItems { get; private set; }

      /// <summary>
      /// Выбранный режим
      /// </summary>
      public TextDiscreteStateViewModel SelectedRMode { get; set; }
      /// <summary>
      /// В режиме Дистанционного управления
      /// </summary>
      public virtual Boolean IsRemoteModeSelected { get { return SelectedRMode == RemoteMode; } }
      /// <summary>
      /// В режиме местного управления
      /// </summary>
      public virtual Boolean IsLocalModeSelected { get { return SelectedRMode == LocalMode; } }
      /// <summary>
      /// В режиме Отключить из техпроцесса
      /// </summary>
      public virtual Boolean IsDetachModeSelected { get { return SelectedRMode == DetachMode; } }
      /// <summary>
      /// Выходное значение параметра в диапазоне в процентах
      /// </summary>
      public TagBindingViewModelDesign OutBinding { get; set; }
      /// <summary>
      /// Максимально возможный размер шага в % панели ChangeValuePanel
      /// </summary>
      public Double MaxPercentageStepInChangeValuePanel { get; set; }
      /// <summary>
      /// Управляемое устройство как аналоговое
      /// </summary>
      public Boolean IsPercentageChangeValuePanel { get; set; }
      /// <summary>
      /// Привязка к команде "Блокировка"
      /// </summary>
      public TagBindingViewModelDesign BlockCommandBinding { get; set; }
      /// <summary>
      /// Привязка к параметру "Включено питание УСО"
      /// </summary>
      public TagBindingViewModelDesign PowerBinding { get; set; }
      /// <summary>
      /// Текущая команда задвижки
      /// </summary>
      public ValveCommands CurrentCommand { get; set; }

      /// <summary>
      /// Цвет текущей команды
      /// </summary>
      public Color CurrentCommandColor { get; set; }
      /// <summary>
      /// Текст текущей команды
      /// </summary>
      public String CurrentCommandText { get; set; }
      /// <summary>
      /// Текущая команда "Открыть"
      /// </summary>
      public Boolean IsOpenCommand { get { return CurrentCommand == ValveCommands.Open; } }
      /// <summary>
      /// Текущая команда "Закрыть"
      /// </summary>
      public Boolean IsCloseCommand { get { return CurrentCommand == ValveCommands.Close; } }
      /// <summary>
      /// Текущая команда "Останов"
      /// </summary>
      public Boolean IsStopCommand { get { return CurrentCommand == ValveCommands.Stop; } }
      /// <summary>
      /// Текущая команда "Нет команды"
      /// </summary>
      public Boolean IsNoCommand { get { return CurrentCommand == ValveCommands.NoCommand; } }
      /// <summary>
      /// Есть команда блокировки
      /// </summary>
      public Boolean HasBlockCommand { get; set; }
      /// <summary>
      /// Может ли пройти команда без включенного питания УСО
      /// </summary>
      public Boolean HasPower { get; set; }

      #endregion

      #region Общее; Имитация; Режим

      /// <summary>
      /// Флаг для проверки что текущий контроллер ПИД контроллером (Базовый Setpoint. Только смена Уставки)
      /// </summary>
      public virtual Boolean IsSPID { get { return false; } }
      /// <summary>
      /// Флаг для проверки что текущий контроллер является аналоговым управляющим (Команда. Только смена Команды 0-100%)
      /// </summary>
      public virtual Boolean IsAnalogControl { get { return false; } }
      /// <summary>
      /// Флаг для проверки что текущий контроллер является дискретным управляющим (По умолчанию смена команды и уставки)
      /// </summary>
      public virtual Boolean IsDiscreteControl { get { return false; } }
      /// <summary>
      /// Флаг для проверки что текущий контроллер является задвижкой ЭЗ-01 (Стандартный дискретный)
      /// </summary>
      public virtual Boolean IsElectroValve01 { get { return false; } }
      /// <summary>
      /// Флаг для проверки что текущий контроллер является задвижкой ЭЗ-02 (Открытие = 0%, Закрытие = 100%)
      /// </summary>
      public virtual Boolean IsElectroValve02 { get { return false; } }
      /// <summary>
      /// Флаг для проверки что текущий контроллер является задвижкой РЗ-01 (Открытие = 0%, Закрытие = 100%)
      /// </summary>
      public virtual Boolean IsRegValve01 { get { return false; } }
      /// <summary>
      /// Флаг для проверки что текущий контроллер является задвижкой РЗ-02 (Открытие = 0%, Закрытие = 100%, Управляющий 100% = Открытие)
      /// </summary>
      public virtual Boolean IsRegValve02 { get { return false; } }
      /// <summary>
      /// Флаг для проверки что текущий контроллер является насосом НСВ-01 (Пуск и Стоп)
      /// </summary>
      public virtual Boolean IsPump01 { get { return false; } }
      /// <summary>
      /// Флаг для проверки что текущий контроллер является насосом Н-02 (Пуск: Управляющий 100% и аналоговая команда 100%; Стоп: Управляющий 0% и аналоговая команда 0%)
      /// </summary>
      public virtual Boolean IsPump02 { get { return false; } }
      /// <summary>
      /// Флаг для проверки что текущий контроллер является АВО (Изменение вентилятора аналоговой командой)
      /// </summary>
      public virtual Boolean IsAVO01 { get { return false; } }
      /// <summary>
      /// Флаг для проверки что текущий контроллер является кастомной задвижкой (Звонок и подсветка для ОК)
      /// </summary>
      public virtual Boolean IsCustomValve01 { get { return false; } }
      /// <summary>
      /// Флаг для проверки что текущий контроллер является жалюзи
      /// </summary>
      public virtual Boolean IsLouvers01 { get { return false; } }
      /// <summary>
      /// ПУТЬ наименований + Имя переменной
      /// </summary>
      public String ItemFullName { get; set; }
      /// <summary>
      /// Привязка к значению изменения общего значения
      /// </summary>
      public TagBindingViewModelDesign CurrentIncDecValueBinding { get; set; }
      /// <summary>
      /// Имя привязки к значению изменения общего значения
      /// </summary>
      public String CurrentIncDecValueBindingName { get; set; }

      /// <summary>
      /// Сигнал тревоги
      /// </summary>
      public IAlarmItemViewModel Alarm { get; set; }
      /// <summary>
      /// Включён ли лабел "Ручной ввод"
      /// </summary>
      public Boolean MOSEnabled { get; set; }
      /// <summary>
      /// Цвет лабела "Ручной ввод"
      /// </summary>
      public Color MOSColor { get; set; }
      /// <summary>
      /// Значение привязки активных значений лабела МОС
      /// </summary>
      public Int32 MOSActiveCode { get { return 1; } }
      /// <summary>
      /// Значение привязки неактивных значений лабела МОС
      /// </summary>
      public Int32 MOSInactiveCode { get { return 0; } }
      /// <summary>
      /// Выбранный ли элемент находится в окне котла
      /// </summary>
      public Boolean IsPinned { get; set; }

      /// <summary>
      /// Можно ли выбранный элемент находится в окне котла
      /// </summary>
      public Boolean IsPinnable { get; set; }

      /// <summary>
      /// В состоянии ли смены режима
      /// </summary>
      public Boolean IsChangeModeState { get { return ChangeMode != null; } }
      /// <summary>
      /// Под-модель смены режима
      /// </summary>
      public ChangeModeViewModelDesign ChangeMode { get; set; }

      /// <summary>
      /// В состоянии ли смены уставки
      /// </summary>
      public Boolean IsChangeSetpointState { get { return ChangeSetpoint != null; } }
      /// <summary>
      /// В состоянии ли смены значения. Проверяющий является ли смена значения общей для контроллеров с1 Рабочим значением
      /// </summary>
      public Boolean IsChangeValueState { get { return ChangeValue != null; } }
      /// <summary>
      /// Под-модель смены значения
      /// </summary>
      public ChangeValueViewModelDesign ChangeValue { get; set; }

      /// <summary>
      /// В состоянии ли смены УСТАВКИ. Обязательные условия: ChangeValue != null и ChangeValueBinding является SVBinding
      /// </summary>
      public Boolean IsChangeSPValueState { get { return ChangeValue != null && ChangeValue.ValueChangedBinding == SVBinding; } }
      /// <summary>
      /// В состоянии ли смены УПРАВ. ВОЗДЕЙСТВИЯ. Обязательные условия: ChangeValue != null и ChangeValueBinding является MVBinding
      /// </summary>
      public Boolean IsChangeMVValueState { get { return ChangeValue != null && ChangeValue.ValueChangedBinding == MVBinding; } }
      /// <summary>
      /// В состоянии ли смены текущей КОМАНДЫ
      /// </summary>
      public Boolean IsChangeCommandState { get { return ChangeCommand != null; } }
      /// <summary>
      /// В состоянии ли смены команды ВЕНТИЛЯТОРА
      /// </summary>
      public Boolean IsPumpCommandState { get { return PumpCommand != null; } }
      /// <summary>
      /// В состоянии ли смены тумблера имитации
      /// </summary>
      public Boolean IsSwitchState { get { return Switch != null; } }
      /// <summary>
      /// Под-модель смены тумблера
      /// </summary>
      public SwitchViewModelDesign Switch { get; set; }

      /// <summary>
      /// Под-модель смены уставки
      /// </summary>
      public ChangeSetpointViewModelDesign ChangeSetpoint { get; set; } = new ChangeSetpointViewModelDesign();

      /// <summary>
      /// Под-модель принятия квитирования
      /// </summary>
      public ICommand AcknowledgeCommand { get; set; }
      /// <summary>
      /// Под-модель смены команды
      /// </summary>
      public ChangeCommandViewModelDesign ChangeCommand { get; set; } = new ChangeCommandViewModelDesign();

      /// <summary>
      /// Под-модель смены состояния вентилятора
      /// </summary>
      public PumpCommandViewModelDesign PumpCommand { get; set; } = new PumpCommandViewModelDesign();

      #endregion

      #region Команды

      public ICommand F1Command { get; private set; }
      public ICommand F2Command { get; private set; }
      public ICommand F3Command { get; private set; }
      public ICommand F4Command { get; private set; }
      public ICommand F5Command { get; private set; }
      public ICommand F6Command { get; private set; }
      public ICommand F7Command { get; private set; }
      public ICommand F8Command { get; private set; }
      public ICommand F9Command { get; private set; }
      public ICommand F10Command { get; private set; }
      public ICommand F11Command { get; private set; }
      public ICommand F12Command { get; private set; }
      public ICommand IncreaseStartCommand { get; private set; }
      public ICommand IncreaseStopCommand { get; private set; }
      public ICommand DecreaseStartCommand { get; private set; }
      public ICommand DecreaseStopCommand { get; private set; }
      public ICommand ChangeModeCommand { get; private set; }
      public ICommand ChangeSetpointCommand { get; private set; }
      public ICommand ChangeValueCommand { get; private set; }
      public ICommand ChangeCommandCommand { get; private set; }
      public ICommand PumpCommandCommand { get; private set; }
      public ICommand ChangeImitationModeCommand { get; private set; }

      #endregion

      #endregion

      #region Конструктор конструктор

      public BaseControlProcessViewModelDesign()
      {
         #region Команды

         // Each CanExecute lambda is re-evaluated on requery, so the enabled state follows the
         // current property values.
         AcknowledgeCommand = new ViewCommand(ExecuteAcknowledgeCommand, _ => true);
         IncreaseStartCommand = new ViewCommand(ExecuteIncreaseStartCommand, _ => true);
         IncreaseStopCommand = new ViewCommand(ExecuteIncreaseStopCommand, _ => true);
         DecreaseStartCommand = new ViewCommand(ExecuteDecreaseStartCommand, _ => true);
         DecreaseStopCommand = new ViewCommand(ExecuteDecreaseStopCommand, _ => true);
         // Enabled only while modes are changeable and no ChangeMode sub-model exists; ChangeMode
         // is never set here, so it stays null.
         ChangeModeCommand = new ViewCommand(ExecuteChangeModeCommand, _ => IsModeChangable && !IsChangeModeState);
         ChangeSetpointCommand = new ViewCommand(ExecuteChangeSetpointCommand, _ => !IsChangeSetpointState);
         // See CanChangeValue for the rule on the SP parameter in CAS mode.
         ChangeValueCommand = new ViewCommand(ExecuteChangeValue, CanChangeValue);
         ChangeCommandCommand = new ViewCommand(ExecuteChangeCommandCommand, _ => !IsChangeCommandState);
         PumpCommandCommand = new ViewCommand(ExecutePumpCommandCommand, _ => !IsPumpCommandState);
         ChangeImitationModeCommand = new ViewCommand(ChangeImitationMode, _ => !IsSwitchState);

         #endregion

         #region Общее

         Name = "TagName";
         Description = "TagDescription";
         // Copied once, so a later change to Name does not change Title.
         Title = Name;
         GroupIndicator = new GroupIndicatorViewModelDesign();

         // Scale is 0 to 100 with format F1, so a random value of 42.37 would show as "42.4".
         PVBinding = new TagBindingViewModelDesign(String.Empty)
         {
            Value = RandomValue.GetValue(),
            Scale = new ValueScaleViewModel(new ValueScale()
            {
               Format = "F1",
               MeasureUnit = String.Empty,
               Maximum = 100,
               Minimum = 0
            })
         };

         // Reads PVBinding.Scale, so PVBinding must be created before this.
         SVBinding = new TagBindingViewModelDesign(String.Empty)
         {
            Value = RandomValue.GetValue(),
            Scale = ValueScaleViewModel.CopyFrom(PVBinding.Scale)
         };

         // No Scale is set, unlike PV and SV.
         MVBinding = new TagBindingViewModelDesign(String.Empty)
         {
            Value = RandomValue.GetValue()
         };

         MDBinding = new TagBindingViewModelDesign(String.Empty);
         MOSBinding = new TagBindingViewModelDesign(String.Empty);
         RModeBinding = new TagBindingViewModelDesign(String.Empty);
         OutBinding = new TagBindingViewModelDesign(String.Empty);
         BlockCommandBinding = TagBindingViewModelDesign.Empty;
         PowerBinding = TagBindingViewModelDesign.Empty;

         // The MAN, AUTO and CAS codes are 1, 2 and 3. CAS is created disabled.
         MANMode = new TextDiscreteState()
         {
            IsEnabled = true,
            Text = "MAN",
            Code = 1
         }.ViewModel;

         AUTOMode= new TextDiscreteState()
         {
            IsEnabled = true,
            Text = "AUTO",
            Code = 2
         }.ViewModel;

         CASMode = new TextDiscreteState()
         {
            IsEnabled = false,
            Text = "CAS",
            Code = 3
         }.ViewModel;

         // The Is...ModeSelected properties compare SelectedMode with MANMode, AUTOMode and
         // CASMode, so it has to be one of these instances.
         SelectedMode = MANMode;
         ModeItems = new List<TextDiscreteStateViewModel> { MANMode, AUTOMode, CASMode };
         IsModeChangable = true;
         IsEnabledAlarmsLog = true;
         #endregion

         #region Сигнализации

         var tempItem = new AlarmItem
         {
            ItemFullName = "111",
            Priority = AlarmPriority.MediumPriority,
            State = AlarmState.Unacknowledged,
            Status = AlarmStatus.Active,
            Shelve = AlarmShelve.Unshelved,
            TripTicks = DateTime.Now.Ticks,
            Location = Name,
            Source = PVBinding.Source,
            Condition = AlarmCondition.LL,
            Username = "operator",
         };
         #endregion

         #region Ручной ввод и команды

         MOSEnabled = true;
         MOSColor = Colors.Orange;
         OpenCommandColor = Colors.Green;
         CloseCommandColor = Colors.Black;
         StopCommandColor = Colors.Gray;
         DetachCommandColor = Colors.LightGray;
         OpeningText = "Открытие";
         ClosingText = "Закрытие";
         StoppingText = "Останов";
         NoCommandText = "Нет команды";
         #endregion

         #region Режим

         // These codes reuse 1 to 3, but they belong to a separate list from the MAN, AUTO and CAS
         // modes.
         RemoteMode = new TextDiscreteState()
         {
            IsEnabled = false,
            Text = "Дист",
            Code = 1
         }.ViewModel;

         LocalMode = new TextDiscreteState()
         {
            IsEnabled = true,
            Text = "Местный",
            Code = 2
         }.ViewModel;

         DetachMode = new TextDiscreteState()
         {
            IsEnabled = true,
            Text = "Откл. из техпроц",
            Code = 3
         }.ViewModel;

         // With RemoteMode selected, IsLocalModeSelected and IsDetachModeSelected are false, so
         // the preview reports IsManModeSelected as true.
         SelectedRMode = RemoteMode;
         RModeItems = new List<TextDiscreteStateViewModel> { RemoteMode, LocalMode, DetachMode };
         #endregion

         // The largest step in the change-value panel is 2.5 percent.
         MaxPercentageStepInChangeValuePanel = 2.5;//Стандартное значение

         CurrentCommand = ValveCommands.Close;
         // The color and text are set by hand and are not derived from CurrentCommand, so all
         // three must be kept consistent.
         CurrentCommandColor = CloseCommandColor;
         CurrentCommandText = ClosingText;
         HasBlockCommand = true;
         HasPower = true;

         #region Создание внутренних моделей отображения Mode и Setpoint
         // Clearing the initializer's instance makes IsChangeSetpointState false and enables
         // ChangeSetpointCommand. ChangeCommand and PumpCommand keep their instances, so their
         // commands remain disabled.
         ChangeSetpoint = null;

         #endregion

         #region Панель

         IsPinnable = true;

         // Only the home page starts selected.
         SelectedHomePage = true;
         SelectedParametersPage = false;
         SelectedLimitsPage = false;
         SelectedTrendsPage = false;
         #endregion
      }

      #endregion

      #region Вывод Имени

      /// <summary>
      /// Представление модели в виде строки
      /// </summary>
      /// <returns></returns>
      public override String ToString()
      {
         // A fixed name, whatever Name or Title hold.
         return "Base";
      }

      #endregion

      #region Методы для запуска команд

      private void ExecuteAcknowledgeCommand(Object parameter)
      {
      }

      private void ExecuteIncreaseStartCommand(Object parameter)
      {
      }

      private void ExecuteIncreaseStopCommand(Object parameter)
      {
      }

      private void ExecuteDecreaseStartCommand(Object parameter)
      {
      }

      private void ExecuteDecreaseStopCommand(Object parameter)
      {
      }

      private void ExecuteChangeModeCommand(Object parameter)
      {
      }

      private void ExecuteChangeSetpointCommand(Object parameter)
      {
      }

      private void ExecuteChangeCommandCommand(Object parameter)
      {
      }

      private void ExecutePumpCommandCommand(Object parameter)
      {
      }

      private void ChangeImitationMode(Object parameter)
      {
      }

      private void ExecuteChangeValue(Object parameter)
      {
      }

      #endregion

      #region Методы для проверки возможности вызова команд


      /// <summary>
      /// Disallowed while a ChangeValue sub-model exists, and in CAS mode for the "SP" parameter
      /// only. Example: "SP" in CAS returns false, while "MV" in CAS and "SP" in MAN return true.
      /// </summary>
      private Boolean CanChangeValue(Object parameter)
      {
         if (!IsChangeValueState)
         {
            if (SelectedMode == CASMode)
            {
               var valueName = parameter as String;
               // The comparison is ordinal and case-sensitive, so "sp" is not blocked. A parameter
               // that is not a string is also allowed.
               if (valueName != null && valueName.Equals("SP"))
                  return false;
            }
            return true;
         }
         return false;
      }

      #endregion
   }
}
