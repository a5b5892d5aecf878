using System;
using System.Windows;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Interop;
using System.Linq;
using Trainer.Model.ViewModel;
using WinForms = System.Windows.Forms;

namespace Trainer.Model;

/// <summary>
/// Слоты для отображения окна контрольной панели.
/// </summary>
public sealed class FaceplateWindowSlot
{
    /// <summary>
    /// Ширина контрольной панели.
    /// </summary>
    private const int FaceplateWidth = 450;

    /// <summary>
    /// Высота контрольной панели.
    /// </summary>
    private const int FaceplateHeight = 470;

    /// <summary>
    /// Коллекции альтернативных позиций отображения контрольных панелей.
    /// </summary>
    private static Dictionary<string, List<FaceplateWindowSlot>> FaceplateSlots { get; set; }

    /// <summary>
    /// Словарь коллекций контрольных панелей примонтированных к позиции отображения.
    /// </summary>
    private static Dictionary<string, List<Window>> PinnedFaceplates { get; set; }

    /// <summary>
    /// Коэфициент преобразования метрик окон в метрики WinForms.
    /// </summary>
    private static double ScreenMetricsRatio { get; set; }

    /// <summary>
    /// Позиция отображения.
    /// </summary>
    public Point ShowPosition { get; private set; }

    /// <summary>
    /// Контрольная панель который непосредственно занимает позицию отображения.
    /// </summary>
    public Window? Faceplate { get; private set; }

    /// <summary>
    /// Незанят ли слот.
    /// </summary>
    public bool IsEmpty
    {
        get { return Faceplate == null;}
    }

    /// <summary>
    /// Время показа.
    /// </summary>
    public DateTime ShowTime { get; private set; }

    /// <summary>
    /// Событие, возникающее в случае если произошли изменения в коллекции примонтированных к экрану контрольных панелей.
    /// </summary>
    public static event EventHandler? PinnedFaceplatesCollectionChanged;

    /// <summary>
    /// The ratio converts WinForms device pixels to WPF units. Example: a 1920 x 1040 working area
    /// on a 1280 x 720 primary screen gives 1.5 and about 1.44, and the larger value, 1.5, is kept.
    /// The ratio of the primary screen is used for every screen.
    /// </summary>
    static FaceplateWindowSlot()
    {
        FaceplateSlots = new Dictionary<string, List<FaceplateWindowSlot>>();
        PinnedFaceplates = new Dictionary<string, List<Window>>();

        double ratioW = WinForms.Screen.PrimaryScreen!.WorkingArea.Width / SystemParameters.PrimaryScreenWidth;
        double ratioH = WinForms.Screen.PrimaryScreen!.WorkingArea.Height / SystemParameters.PrimaryScreenHeight;
        ScreenMetricsRatio = Math.Max(ratioW, ratioH);
    }

    /// <summary>
    /// Создать слот отображения контрольной панели.
    /// </summary>
    /// <param name="showPosition">Позиция отображения контрольной панели.</param>
    public FaceplateWindowSlot(Point showPosition)
    {
        ShowPosition = showPosition;
    }

    /// <summary>
    /// Показать окно контрольной панели в позиции отображения слота.
    /// </summary>
    /// <param name="faceplate">Контрольная панель.</param>
    public void ShowUnpinnedFaceplate(Window faceplate)
    {
        if (faceplate != null)
        {
            Faceplate = faceplate;

            if (!Faceplate.IsVisible)
            {
                Faceplate.Left = ShowPosition.X;
                Faceplate.Top = ShowPosition.Y;
                Faceplate.Show();
            }

            ShowTime = DateTime.Now;
        }
    }

    /// <summary>
    /// Добавить открепленную контрольную панель.
    /// </summary>
    /// <param name="faceplate">Контрольная панель.</param>
    public static void AddUnpinnedFaceplate(Window faceplate)
    {
        // A faceplate without an Owner is never placed in a slot or shown here.
        if (faceplate.Owner != null)
        {
            // Отложенная инициализация данных для экрана.
            if (FaceplateSlots.Count == 0)
            {
                foreach (var screen in WinForms.Screen.AllScreens)
                {
                    AddScreen(screen);
                }
            }

            var ownerScreen = WinForms.Screen.FromHandle(new WindowInteropHelper(faceplate.Owner).Handle);

            // Доинициализация экрана, если был замечен запрос контрольной панели на новом экране.
            if (!FaceplateSlots.ContainsKey(ownerScreen.DeviceName))
            {
                AddScreen(ownerScreen);
            }

            // Поиск свободного слота для показа контрольной панели.
            foreach (var slot in FaceplateSlots[ownerScreen.DeviceName])
            {
                if (slot.IsEmpty)
                {
                    slot.ShowUnpinnedFaceplate(faceplate);
                    return;
                }
            }

            // Вытаканиваем контрольную панель и заменяем самой последней.
            var unpinnedFaceplateSlot = FaceplateSlots[ownerScreen.DeviceName].OrderBy(s => s.ShowTime).FirstOrDefault();

            if (unpinnedFaceplateSlot != null)
            {
                unpinnedFaceplateSlot.Faceplate?.Close();
                unpinnedFaceplateSlot.ShowUnpinnedFaceplate(faceplate);
            }
        }
    }

    /// <summary>
    /// Добавить параметры экрана в слоты отображения контрольных панелей.
    /// </summary>
    /// <param name="screen">Параметры экрана.</param>
    private static void AddScreen(WinForms.Screen screen)
    {
        FaceplateSlots.Add(screen.DeviceName, new List<FaceplateWindowSlot>());
        PinnedFaceplates.Add(screen.DeviceName, new List<Window>());

        // Example: 3840 px / 1.5 = 2560 units; 2560 / 495 = 5.17, truncated to 5, minus 1 gives 4.
        // Narrow screens give 0 or less, and then no slots are made.
        int slotsCount = (int)(screen.WorkingArea.Width / ScreenMetricsRatio / (FaceplateWidth * 1.1)) - 1;
        int realSlotsCount = Math.Min(slotsCount, BaseViewModel.GlobalMaxShowedFaceplates);

        // Centres the panel vertically within the working area height. Example: 2160 / 1.5 / 2 -
        // 235 = 485.
        double height = (screen.WorkingArea.Height / ScreenMetricsRatio / 2) - (FaceplateHeight / 2.0);

        // Indices run down from slotsCount, so positions start at the right. With slotsCount 4 and
        // a maximum of 3, i = 4, 3, 2 gives x = 1980, 1485, 990 from the left edge.
        for(int i = slotsCount; i > slotsCount - realSlotsCount; i--)
        {
            var faceplateShowPosition = new Point(screen.WorkingArea.Left / ScreenMetricsRatio + (FaceplateWidth * 1.1) * i, height);
            FaceplateSlots[screen.DeviceName].Add(new FaceplateWindowSlot(faceplateShowPosition));
        }
    }

    /// <summary>
    /// Удалить открепленную контрольную панель.
    /// </summary>
    /// <param name="faceplate">Контрольная панель.</param>
    public static void RemoveUnpinnedFaceplate(Window faceplate)
    {
        foreach (var unPinnedSlotKey in FaceplateSlots.Keys)
        {
            var unPinnedSlot = FaceplateSlots[unPinnedSlotKey].FirstOrDefault(s => s.Faceplate == faceplate);

            if (unPinnedSlot != null)
            {
                // Only frees the slot. The window is not closed, and ShowTime is kept.
                unPinnedSlot.Faceplate = null;
            }
        }
    }

    /// <summary>
    /// Активировать контрольную панель.
    /// </summary>
    /// <param name="faceplate">Контрольная панель.</param>
    /// <returns>Успешность операции</returns>
    public static bool ActivateFaceplate(Window faceplate)
    {
        if (faceplate != null && faceplate.Owner != null)
        {
            foreach (var unPinnedSlotKey in FaceplateSlots.Keys)
            {
                var unPinnedSlot = FaceplateSlots[unPinnedSlotKey].FirstOrDefault(s => s.Faceplate == faceplate);
                if (unPinnedSlot != null)
                {
                    return WindowFlashActivate(faceplate);
                }
            }

            foreach (var pinnedSlotKey in PinnedFaceplates.Keys)
            {
                if (PinnedFaceplates[pinnedSlotKey].Contains(faceplate))
                {
                    return WindowFlashActivate(faceplate);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Выполнить активацию контрольной панели.
    /// </summary>
    /// <param name="faceplate">Контрольная панель.</param>
    /// <returns>Результат операции.</returns>
    private static bool WindowFlashActivate(Window faceplate)
    {
        // The result of Activate is returned at once. The hide, 300 ms pause and show then run
        // later as a flash, marshalled to the UI thread.
        bool result = faceplate.Activate();

        Task.Run(() =>
        {
            Application.Current.Dispatcher.Invoke(faceplate.Hide);

            System.Threading.Thread.Sleep(300);

            Application.Current.Dispatcher.Invoke(faceplate.Show);
        });

        return result;
    }

    /// <summary>
    /// Получить активную контрольную панель.
    /// </summary>
    /// <returns>Контрольная панель.</returns>
    public static Window? GetActiveFaceplate()
    {
        foreach (var unPinnedSlotKey in FaceplateSlots.Keys)
        {
            // IsEmpty is tested first so that Faceplate is never dereferenced when it is null.
            var activeFaceplate = FaceplateSlots[unPinnedSlotKey].FirstOrDefault(s => s.IsEmpty == false && s.Faceplate!.IsActive)?.Faceplate;

            if (activeFaceplate != null)
            {
                return activeFaceplate;
            }
        }

        foreach (var pinnedSlotKey in PinnedFaceplates.Keys)
        {
            foreach (var pinnedFaceplate in PinnedFaceplates[pinnedSlotKey])
            {
                if (pinnedFaceplate.IsActive)
                {
                    return pinnedFaceplate;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Закрепить контрольную панель в позиции отображения.
    /// </summary>
    /// <param name="faceplate">Контрольная панель.</param>
    public static void Pin(Window faceplate)
    {
        // The unpinned slot is freed even when the pin is then refused.
        RemoveUnpinnedFaceplate(faceplate);

        if (faceplate.Owner != null)
        {
            var ownerScreen = WinForms.Screen.FromHandle(new WindowInteropHelper(faceplate.Owner).Handle);

            // CheckPinnable returns false for an unregistered screen, so the indexer after && is
            // reached only when the key exists.
            if (CheckPinnable(faceplate) && !PinnedFaceplates[ownerScreen.DeviceName].Contains(faceplate))
            {
                PinnedFaceplates[ownerScreen.DeviceName].Add(faceplate);
                PinnedFaceplatesCollectionChanged?.Invoke(ownerScreen.DeviceName, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Открепить контрольную панель.
    /// </summary>
    /// <param name="faceplate">Контрольная панель.</param>
    public static void Unpin(Window faceplate)
    {
        if (faceplate.Owner != null)
        {
            var ownerScreen = WinForms.Screen.FromHandle(new WindowInteropHelper(faceplate.Owner).Handle);

            if (PinnedFaceplates.TryGetValue(ownerScreen.DeviceName, out List<Window>? pinnedFaceplates) &&
                pinnedFaceplates.Remove(faceplate))
            {
                PinnedFaceplatesCollectionChanged?.Invoke(ownerScreen.DeviceName, EventArgs.Empty);

                // The panel goes back to a slot on its owner's screen and may displace the oldest
                // unpinned panel.
                AddUnpinnedFaceplate(faceplate);
            }
        }
    }

    /// <summary>
    /// Закрыть контрольную панель.
    /// </summary>
    public static void Close(Window faceplate)
    {
        if (faceplate.Owner != null)
        {
            var ownerScreen = WinForms.Screen.FromHandle(new WindowInteropHelper(faceplate.Owner).Handle);

            // удаляем закрепленную контрольную панель.
            if (PinnedFaceplates.TryGetValue(ownerScreen.DeviceName, out List<Window>? pinnedFaceplates))
            {
                // A panel that was not pinned is treated as unpinned, and its slot is freed. On an
                // unregistered screen nothing happens.
                if (!pinnedFaceplates.Remove(faceplate))
                {
                    RemoveUnpinnedFaceplate(faceplate);
                }
                else
                {
                    PinnedFaceplatesCollectionChanged?.Invoke(ownerScreen.DeviceName, EventArgs.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Предпринять проверку, может ли быть закреплена контрольная панель.
    /// </summary>
    /// <param name="faceplate">Контрольная панель.</param>
    /// <returns>Можно ли закрепить контрольную панель.</returns>
    public static bool CheckPinnable(Window faceplate)
    {
        if (faceplate.Owner != null)
        {
            var ownerScreen = WinForms.Screen.FromHandle(new WindowInteropHelper(faceplate.Owner).Handle);

            if (PinnedFaceplates.TryGetValue(ownerScreen.DeviceName, out List<Window>? pinnedFaceplates))
            {
                // The limit is read at call time, and a limit of 0 means no panel can be pinned.
                return pinnedFaceplates.Count < Trainer.Model.ViewModel.BaseViewModel.GlobalMaxPinnedFaceplates;
            }
        }

        return false;
    }
}
