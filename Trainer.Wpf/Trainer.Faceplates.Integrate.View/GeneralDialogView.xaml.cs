/*
 * Hosts one faceplate in its own window and ties it to the shared slot registry in
 * FaceplateWindowSlot. Show builds the window with the view chosen for the view model and gives it
 * the top window under the mouse as owner. It then registers the window as unpinned, shows it,
 * pins it if the view model asks for that, and computes whether it can be pinned. Every open
 * window listens to the pinned-collection event to refresh IsPinnable, and OnClosed unsubscribes
 * and releases the slot.
 */
using System;
using System.Windows;
using Shared.Helpers;
using Trainer.Faceplates.Base.View;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Faceplates.CustomValve01.View;
using Trainer.Faceplates.CustomValve01.ViewModel;
using Trainer.Faceplates.ElectroValve01.View;
using Trainer.Faceplates.ElectroValve01.ViewModel;
using Trainer.Faceplates.ElectroValve02.View;
using Trainer.Faceplates.ElectroValve02.ViewModel;
using Trainer.Faceplates.MonAnS.View;
using Trainer.Faceplates.MonAnS.ViewModel;
using Trainer.Faceplates.RegValve01.ViewModel;
using Trainer.Faceplates.RegValve02.View;
using Trainer.Faceplates.RegValve02.ViewModel;
using Trainer.Faceplates.SPID.View;
using Trainer.Faceplates.SPID.ViewModel;
using WelraDor.CurrentTrends.Component.Wpf.ViewModels;
using FaceplateWindowSlot = Trainer.Model.FaceplateWindowSlot;

namespace Trainer.Faceplates.Integrate.View
{
    /// <summary>
    /// Окно контрольной панели (фейсплейта): представление модели фейсплейта в слоте экрана,
    /// закрепление и освобождение слота при закрытии.
    /// </summary>
    public partial class GeneralDialogView
    {
        public GeneralDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Показать фейсплейт модели представления в свободном слоте экрана окна, над которым мышь
        /// (если слоты заняты - вместо самого старого незакреплённого фейсплейта).
        /// </summary>
        public static GeneralDialogView Show(BaseControlProcessViewModel viewModel)
        {
            // The trend is created only once per view model, so reopening a faceplate keeps its
            // existing trend.
            viewModel.Trend ??= new CurrentTrendsViewModel(viewModel.GetTrendItems());
            var window = new GeneralDialogView
            {
                DataContext = viewModel,
                Content = CreateView(viewModel),
                Owner = TopOwner(WindowsHelper.GetWindowFromMousePosition() ?? Application.Current.MainWindow)
            };
            // The static event keeps a reference to this window until OnClosed removes the
            // handler.
            FaceplateWindowSlot.PinnedFaceplatesCollectionChanged += window.PinnedFaceplatesCollectionChangedHandler;
            FaceplateWindowSlot.AddUnpinnedFaceplate(window);
            // AddUnpinnedFaceplate may already have shown the window, so Show is called only while
            // it is still hidden.
            if (!window.IsVisible)
            {
                window.Show();
            }
            if (viewModel.IsPinned)
            {
                // Pinning happens only after the window is registered and visible.
                FaceplateWindowSlot.Pin(window);
            }
            // Evaluated last, after any pinning, so it reflects the registry's final state for
            // this window.
            viewModel.IsPinnable = FaceplateWindowSlot.CheckPinnable(window);
            return window;
        }

        protected override void OnClosed(EventArgs e)
        {
            // The handler is removed before the slot is released, so this closing window does not
            // react to the change its own release causes.
            FaceplateWindowSlot.PinnedFaceplatesCollectionChanged -= PinnedFaceplatesCollectionChangedHandler;
            FaceplateWindowSlot.Close(this);
            base.OnClosed(e);
        }

        /// <summary>
        /// Фейсплейт принадлежит главному или второму окну, даже если мышь над другим фейсплейтом:
        /// иначе он закрылся бы вместе с тем фейсплейтом.
        /// </summary>
        private static Window TopOwner(Window window) => window.Owner == null ? window : TopOwner(window.Owner);

        private static FrameworkElement CreateView(BaseControlProcessViewModel viewModel)
        {
            // RegValve01 and RegValve02 share one view. PumpControlViewModel is matched after the
            // specific types, so any of its subclasses, such as AVO01, gets PumpControlView. Every
            // other type falls back to ToolbarView.
            return viewModel switch
            {
                MonAnSControlViewModel => new MonAnSControlView(),
                ElectroValve01ControlViewModel => new ElectroValve01ControlView(),
                ElectroValve02ControlViewModel => new ElectroValve02ControlView(),
                RegValve01ControlViewModel or RegValve02ControlViewModel => new RegValve02ControlView(),
                SPIDControlViewModel => new SPIDControlView(),
                CustomValve01FaceplateViewModel => new CustomValve01FaceplateView(),
                PumpControlViewModel => new PumpControlView(),
                _ => new ToolbarView()
            };
        }

        /// <summary>
        /// Runs in every open faceplate window whenever the pinned set changes, so each one
        /// recomputes its own IsPinnable. It assumes DataContext is the view model assigned in
        /// Show.
        /// </summary>
        private void PinnedFaceplatesCollectionChangedHandler(object sender, EventArgs e)
        {
            ((BaseControlProcessViewModel)DataContext).IsPinnable = FaceplateWindowSlot.CheckPinnable(this);
        }
    }
}
