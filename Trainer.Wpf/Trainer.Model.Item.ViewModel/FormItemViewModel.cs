/*
 * Wraps a ModelFormItem as an editable, bindable item on a form. Most properties read and write
 * straight through to the model and raise change notifications, while selection, colour, alarm
 * flags and drag anchors live only in this view model. The constructor builds tag bindings from
 * the model's source strings, hooks navigation handlers from the model's events bus and creates
 * every command; in viewer mode it also registers the set bindings with the data access provider.
 * InitAlarms registers the item's bindings with the shared alarm storage and subscribes to its
 * events, whose handlers re-evaluate the attention and alarm state. In the editor, mouse-down
 * stores an anchor point, mouse-move applies zoom-scaled deltas to move or resize, and mouse-up
 * clears the anchor.
 */
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Integrate.Data;
using Trainer.Faceplates.Integrate.View;
using DataAccess.Service;
using Timer = System.Timers.Timer;
using Trainer.Helpers;
using System.Windows;
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Trainer.Settings;
using Trainer.Settings.Common;
using Trainer.Faceplates.Integrate;
using Trainer.Alarm.Storage;
using AmbientContext = Trainer.Alarm.Storage.AmbientContext;
using System.Windows.Media;
using DataAccess.CommonBinding.ViewModel;
using DataAccess.CommonBinding;
using Trainer.GroupIndicator;
using Shared.MvvmHelpers;
using WelraDor.CurrentTrends.Component.Wpf;
using Trainer.CustomEventArgs;
using System.Reflection;
using Shared.Reflection.Helpers;
using Trainer.Pano.View;
using Trainer.Model.ViewModel;
using Trainer.Model.GroupItems.ViewModel;
using Trainer.Model.Item.Interfaces;

namespace Trainer.Model.Item.ViewModel
{
	public class FormItemViewModel : BaseFormItemViewModel
	{
		/// <summary>
		/// The persisted model behind this view model. It is set once in the constructor and is
		/// never null, so most accessors below delegate to it without checks.
		/// </summary>
		protected readonly ModelFormItem _modelItem;
		private bool _catched;
		/// <summary>
		/// Colour held only in the view model, starting from the default colour; unlike most item
		/// properties it is not written to the model.
		/// </summary>
		protected Color _itemColor = DefaultColors.DefaultColor;
		/// <summary>
		/// Set by EvaluateAttentionValue to whether the item's stored alarms include an
		/// unacknowledged active one.
		/// </summary>
		protected bool _attentionValue;
		/// <summary>
		/// Last faceplate dialog opened by ShowFaceplate. It is handed to ActivateFaceplate first,
		/// and a new dialog is opened only when that call returns false.
		/// </summary>
		protected GeneralDialogView _faceplate;
		/// <summary>
		/// Chooses how ConvertPath stores image and player paths in the model; the ViewImageSource
		/// and PlayerSource setters read it.
		/// </summary>
		protected bool _usingFullPaths;
		private bool _showAlarmBorder;
		private bool _hideAlarm;
		private bool _selectedView;
		private BaseViewModel _parent;

		#region Mouse
		/// <summary>
		/// Last mouse position, in main window coordinates, during a move drag. It is null when no
		/// drag is active, which makes the move handler return at once.
		/// </summary>
		private Point? _movePoint;

		/// <summary>
		/// One anchor per resize handle. Each is set by its own mouse-down and cleared by its own
		/// mouse-up, so a move on one handle never acts on another handle's drag.
		/// </summary>
		private Point? _resizeLeftPoint;
		private Point? _resizeTopPoint;
		private Point? _resizeRightPoint;
		private Point? _resizeBottomPoint;
		#endregion Mouse

		#region Control Process
		/// <summary>
		/// Faceplate type shown in the selector. The constructor reads it from the existing control
		/// process; later changes go through SelectedFaceplate.
		/// </summary>
		private FaceplateTypes _selectedFaceplate;
		/// <summary>
		/// Control processes replaced by switching faceplate type, kept so that switching back
		/// restores the earlier instance and its settings instead of creating a new one.
		/// </summary>
		private List<BaseControlProcess> _configuredFaceplates = new List<BaseControlProcess>();
		#endregion Control Process

		/// <summary>
		/// Throws ArgumentNullException for a null model, and InvalidOperationException when the
		/// command type needs an events bus handler that is null.
		/// </summary>
		public FormItemViewModel(ModelFormItem modelItem)
		{
			_modelItem = modelItem ?? throw new ArgumentNullException("FormItemViewModel argument modelItem is null.");

			// Each binding starts from the source string stored in the model and writes any newly
			// chosen source back through the matching property, so the model keeps the current tag
			// source.
			MainBinding = new TagBindingViewModel(MainSource).
				Subscribe(source =>
				{
					MainSource = source;
				});
			SettingSourceBinding = new TagBindingViewModel(SettingSourceSource).
				Subscribe(source =>
				{
					SettingSourceSource = source;
				});
			SettingDestinationBinding = new TagBindingViewModel(SettingDestinationSource).
				Subscribe(source =>
				{
					SettingDestinationSource = source;
				});
			VisibilityBinding = new TagBindingViewModel(VisibilitySource).
				Subscribe(source =>
				{
					VisibilitySource = source;
				});

			// The transition handler is required in both editor and viewer, while the navigation
			// handlers below are hooked only in viewer mode.
			if (CustomCommandType == CustomCommand.TransitionToForm)
			{
				if (_modelItem.EventsBus.TransitionToFormEventHandler == null)
				{
					throw new InvalidOperationException("FormItemViewModel TransitionToFormEventHandler is null");
				}
				// Subscribed through WeakEventManager, so this item's event does not hold a strong
				// reference to the handler's target.
				WeakEventManager<FormItemViewModel, TransitionToFormEventArgs>.AddHandler(this, nameof(FormItemViewModel.TransitionToFormEvent), _modelItem.EventsBus.TransitionToFormEventHandler);
			}
			if (UsedInViewer)
			{
				// Only these five command types get a bus handler at construction; the other
				// command types are not wired here.
				switch (CustomCommandType)
				{
					case CustomCommand.BackwardToForm:
						if (_modelItem.EventsBus.BackwardToFormEventHandler == null)
						{
							throw new InvalidOperationException("FormItemViewModel BackwardToFormEventHandler is null");
						}
						WeakEventManager<FormItemViewModel, EventArgs>.AddHandler(this, nameof(FormItemViewModel.BackwardToFormEvent), _modelItem.EventsBus.BackwardToFormEventHandler);
						break;
					case CustomCommand.ForwardToForm:
                        if (_modelItem.EventsBus.ForwardToFormEventHandler == null)
                        {
                            throw new InvalidOperationException("FormItemViewModel ForwardToFormEventHandler is null");
                        }
                        WeakEventManager<FormItemViewModel, EventArgs>.AddHandler(this, nameof(FormItemViewModel.ForwardToFormEvent), _modelItem.EventsBus.ForwardToFormEventHandler);
                        break;
					case CustomCommand.PreviousToForm:
						if (_modelItem.EventsBus.PreviousToFormEventHandler == null)
						{
							throw new InvalidOperationException("FormItemViewModel PreviousToFormEventHandler is null");
						}
						WeakEventManager<FormItemViewModel, EventArgs>.AddHandler(this, nameof(FormItemViewModel.PreviousToFormEvent), _modelItem.EventsBus.PreviousToFormEventHandler);
						break;
					case CustomCommand.NextToForm:
						if (_modelItem.EventsBus.NextToFormEventHandler == null)
						{
							throw new InvalidOperationException("FormItemViewModel NextToFormEventHandler is null");
						}
						WeakEventManager<FormItemViewModel, EventArgs>.AddHandler(this, nameof(FormItemViewModel.NextToFormEvent), _modelItem.EventsBus.NextToFormEventHandler);
						break;
					case CustomCommand.AcknowledgeAll:
						if (_modelItem.EventsBus.AcknowledgeAllEventHandler == null)
						{
							throw new InvalidOperationException("FormItemViewModel AcknowledgeAllEventHandler is null");
						}
						WeakEventManager<FormItemViewModel, EventArgs>.AddHandler(this, nameof(FormItemViewModel.AcknowledgeAllEvent), _modelItem.EventsBus.AcknowledgeAllEventHandler);
						break;
				}
			}
			// Each command wraps a private Execute method. Most can always run; the nudge,
			// transition and group commands consult their CanExecute methods.
			RemoveCommand = new ViewCommand((_) =>
			{
				ExecuteRemoveCommand(_);
			},
			(_) =>
			{
				return true;
			});
			UpCommand = new ViewCommand((_) =>
			{
				ExecuteUpCommand(_);
			},
			(_) =>
			{
				return CanExecuteUpCommand(_);
			});
			RightCommand = new ViewCommand((_) =>
			{
				ExecuteRightCommand(_);
			},
			(_) =>
			{
				return CanExecuteRightCommand(_);
			});
			DownCommand = new ViewCommand((_) =>
			{
				ExecuteDownCommand(_);
			},
			(_) =>
			{
				return CanExecuteDownCommand(_);
			});
			LeftCommand = new ViewCommand((_) =>
			{
				ExecuteLeftCommand(_);
			},
			(_) =>
			{
				return CanExecuteLeftCommand(_);
			});
			MouseDownCommand = new ViewCommand((_) =>
			{
				ExecuteMouseDownCommand(_);
			},
			(_) =>
			{
				return true;
			});
			MouseMoveCommand = new ViewCommand((_) =>
			{
				ExecuteMouseMoveCommand(_);
			},
			(_) =>
			{
				return true;
			});
			MouseUpCommand = new ViewCommand((_) =>
			{
				ExecuteMouseUpCommand(_);
			},
			(_) =>
			{
				return true;
			});
			ResizeLeftMouseDownCommand = new ViewCommand((_) =>
			{
				ExecuteResizeLeftMouseDownCommand(_);
			},
			(_) =>
			{
				return true;
			});
			ResizeLeftMouseMoveCommand = new ViewCommand((_) =>
			{
				ExecuteResizeLeftMouseMoveCommand(_);
			},
			(_) =>
			{
				return true;
			});
			ResizeLeftMouseUpCommand = new ViewCommand((_) =>
			{
				ExecuteResizeLeftMouseUpCommand(_);
			},
			(_) =>
			{
				return true;
			});
			ResizeTopMouseDownCommand = new ViewCommand((_) =>
			{
				ExecuteResizeTopMouseDownCommand(_);
			},
			(_) =>
			{
				return true;
			});
			ResizeTopMouseMoveCommand = new ViewCommand((_) =>
			{
				ExecuteResizeTopMouseMoveCommand(_);
			},
			(_) =>
			{
				return true;
			});
			ResizeTopMouseUpCommand = new ViewCommand((_) =>
			{
				ExecuteResizeTopMouseUpCommand(_);
			},
			(_) =>
			{
				return true;
			});
			ResizeRightMouseDownCommand = new ViewCommand((_) =>
			{
				ExecuteResizeRightMouseDownCommand(_);
			},
			(_) =>
			{
				return true;
			});
			ResizeRightMouseMoveCommand = new ViewCommand((_) =>
			{
				ExecuteResizeRightMouseMoveCommand(_);
			},
			(_) =>
			{
				return true;
			});
			ResizeRightMouseUpCommand = new ViewCommand((_) =>
			{
				ExecuteResizeRightMouseUpCommand(_);
			},
			(_) =>
			{
				return true;
			});
			ResizeBottomMouseDownCommand = new ViewCommand((_) =>
			{
				ExecuteResizeBottomMouseDownCommand(_);
			},
			(_) =>
			{
				return true;
			});
			ResizeBottomMouseMoveCommand = new ViewCommand((_) =>
			{
				ExecuteResizeBottomMouseMoveCommand(_);
			},
			(_) =>
			{
				return true;
			});
			ResizeBottomMouseUpCommand = new ViewCommand((_) =>
			{
				ExecuteResizeBottomMouseUpCommand(_);
			},
			(_) =>
			{
				return true;
			});

			OpenTabFormCommand = new ViewCommand((_) =>
			{
				ExecuteOpenTabFormCommand(_);
			},
			(_) =>
			{
				return true;
			});

			RenameCommand = new ViewCommand((_) =>
			{
				ExecuteRenameCommand(_);
			},
			(_) =>
			{
				return true;
			});

			CopyCommand = new ViewCommand((_) =>
			{
				ExecuteCopyCommand(_);
			},
			(_) =>
			{
				return true;
			});

			CopySettingsCommand = new ViewCommand((_) =>
			{
				ExecuteCopySettingsCommand(_);
			},
			(_) =>
			{
				return true;
			});

			OpenViewImageCommand = new ViewCommand((_) =>
			{
				ExecuteOpenViewImageCommand(_);
			},
			(_) =>
			{
				return true;
			});

			OpenPlayerCommand = new ViewCommand((_) =>
			{
				ExecuteOpenPlayerCommand(_);
			},
			(_) =>
			{
				return true;
			});

			UserCustomCommand = new ViewCommand((_) =>
			{
				ExecuteCustomCommand(_);
			},
			(_) =>
			{
				return true;
			});

			TransitionToFormCommand = new ViewCommand((_) =>
			{
				ExecuteTransitionToFormCommand(_);
			},
			(_) =>
			{
				return CanExecuteTransitionToFormCommand(_);
			});

			GroupCommand = new ViewCommand((_) =>
			{
				ExecuteGroupCommand(_);
			},
			(_) =>
			{
				return CanExecuteGroupCommand(_);
			});

			// In viewer mode only bindings whose source is set are registered: main, setting
			// source and visibility for reading, setting destination for writing.
			if (UsedInViewer)
			{
				if (!MainBinding.IsNotSet)
				{
					ServiceContext.DataAccessProvider.AddReadBinding(MainBinding.CurrentBinding);
					// Only the main and visibility bindings get value handlers; the setting source
					// value is read on demand by CopyValueFromOneToAnother.
					MainBinding.ValueReaded += MainBindingReadedHandler;
				}
				if (!SettingSourceBinding.IsNotSet)
				{
					ServiceContext.DataAccessProvider.AddReadBinding(SettingSourceBinding.CurrentBinding);
				}
				if (!SettingDestinationBinding.IsNotSet)
				{
					ServiceContext.DataAccessProvider.AddWriteBinding(SettingDestinationBinding.CurrentBinding);
				}
				if (!VisibilityBinding.IsNotSet)
				{
					ServiceContext.DataAccessProvider.AddReadBinding(VisibilityBinding.CurrentBinding);

					VisibilityBinding.ValueReaded += VisibilityBindingReadedHandler;
				}
			}

			#region Control Process
			// When the model already has a control process without a view model, one is created
			// from the events bus and its FaceplateKindChanged event is watched so the view model
			// can be rebuilt when the kind changes.
			if (ControlProcess != null)
			{
				_selectedFaceplate = ControlProcess.GetFaceplateType();

				if (ControlProcess.ViewModel == null)
				{
					ControlProcess.ViewModel = FaceplatesViewModelManager.GetViewModel(ControlProcess, _modelItem.EventsBus);

					if (ControlProcess.ViewModel != null)
					{
						WeakEventManager<BaseControlProcessViewModel, EventArgs>.AddHandler(ControlProcess.ViewModel, nameof(BaseControlProcessViewModel.FaceplateKindChanged), FaceplateKindChangedHandler);
					}
				}
			}
			#endregion Control Process
		}

		#region Properties

		/// <summary>
		/// Setting the name also calls OnParentChanged, the same call the Parent setter makes.
		/// </summary>
		public override string Name
		{
			get
			{
				return _modelItem.Name;
			}
			set
			{
				_modelItem.Name = value;
				OnPropertyChanged("Name");
				OnParentChanged();
			}
		}

		/// <summary>
		/// Selecting has three paths. In multi-select, when the selected entity is an item with the
		/// same parent, this item joins the selection, becomes the selected entity, and the opened
		/// form becomes the parent form, or for a group parent the group's parent. Otherwise an
		/// item inside a group selects its group instead and stays unselected itself; an item
		/// directly on a form clears every selected entity and group first and becomes the only
		/// selection. Deselecting just removes it from SelectedEntities.
		/// </summary>
		public override bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				if (_selected != value)
				{
					if (value)
					{
						if (EditorMainViewModel.IsMultiSelected && EditorMainViewModel.SelectedEntity != null && EditorMainViewModel.SelectedEntity.IsItem && EditorMainViewModel.SelectedEntity.Parent == Parent)
						{
							SetValue(ref _selected, value);
							if (!EditorMainViewModel.SelectedEntities.Contains(this))
							{
								EditorMainViewModel.SelectedEntities.Add(this);
							}
							EditorMainViewModel.SelectedEntity = this;
							if (Parent.IsForm)
							{
								EditorMainViewModel.SetOpenedForm(Parent);
							}
							else if (Parent.IsGroup)
							{
								EditorMainViewModel.SetOpenedForm(Parent.Parent);
							}
						}
						else
						{
							if (Parent.IsGroup)
							{
								Parent.Selected = true;
							}
							else
							{
								SetValue(ref _selected, value);
								// Iterates over copies made with ToArray, because setting Selected
								// to false removes entries from the collections being looped.
								foreach (var item in EditorMainViewModel.SelectedEntities.ToArray())
								{
									item.Selected = false;
								}
								foreach (var group in EditorMainViewModel.SelectedGroups.ToArray())
								{
									group.Selected = false;
								}
								if (!EditorMainViewModel.SelectedEntities.Contains(this))
								{
									EditorMainViewModel.SelectedEntities.Add(this);
								}
								EditorMainViewModel.SelectedEntity = this;
								EditorMainViewModel.SetOpenedForm(Parent);
							}
						}
					}
					else
					{
						SetValue(ref _selected, value);
						EditorMainViewModel.SelectedEntities.Remove(this);
					}
				}
			}
		}

		public override string ItemName
		{
			get
			{
				return _modelItem.ItemName;
			}
		}

		public override bool Catched
		{
			get
			{
				return _catched;
			}
			set
			{
				SetValue(ref _catched, value);
			}
		}

		/// <summary>
		/// Position setters write to the model immediately; the nudge commands and resize handlers
		/// move and size the item through these setters.
		/// </summary>
		public override double X
		{
			get
			{
				return _modelItem.Position.X;
			}
			set
			{
				_modelItem.Position.X = value;
				OnPropertyChanged("X");
			}
		}

		public override double Y
		{
			get
			{
				return _modelItem.Position.Y;
			}
			set
			{
				_modelItem.Position.Y = value;
				OnPropertyChanged("Y");
			}
		}

		public override double ItemWidth
		{
			get
			{
				return _modelItem.ItemSize.Width;
			}
			set
			{
				_modelItem.ItemSize.Width = value;
				OnPropertyChanged("ItemWidth");
			}
		}

		public override double ItemHeight
		{
			get
			{
				return _modelItem.ItemSize.Height;
			}
			set
			{
				_modelItem.ItemSize.Height = value;
				OnPropertyChanged("ItemHeight");
			}
		}

		public override Color ItemColor
		{
			get
			{
				return _itemColor;
			}
			set
			{
				SetValue(ref _itemColor, value);
			}
		}

		public override int ZIndex
		{
			get
			{
				return _modelItem.ZIndex;
			}
			set
			{
				_modelItem.ZIndex = value;
				OnPropertyChanged("ZIndex");
			}
		}

		public override double Angle
		{
			get
			{
				return _modelItem.Angle;
			}
			set
			{
				_modelItem.Angle = value;
				OnPropertyChanged("Angle");
			}
		}

		/// <summary>
		/// XTransform and YTransform edit the same model point that RenderTransformItem exposes,
		/// but each raises only its own change notification.
		/// </summary>
		public override double XTransform
		{
			get
			{
				return _modelItem.RenderTransformItem.X;
			}
			set
			{
				_modelItem.RenderTransformItem.X = value;
				OnPropertyChanged("XTransform");
			}
		}

		public override double YTransform
		{
			get
			{
				return _modelItem.RenderTransformItem.Y;
			}
			set
			{
				_modelItem.RenderTransformItem.Y = value;
				OnPropertyChanged("YTransform");
			}
		}

		public override Point RenderTransformItem
		{
			get
			{
				return _modelItem.RenderTransformItem;
			}
			set
			{
				_modelItem.RenderTransformItem = value;
				OnPropertyChanged("RenderTransformItem");
			}
		}

		public override string TransitionToFormName
		{
			get
			{
				return _modelItem.TransitionToFormName;
			}
			set
			{
				_modelItem.TransitionToFormName = value;
				OnPropertyChanged("TransitionToFormName");
			}
		}

		public override DataAccess.CommonBinding.ViewModel.TagBindingViewModel MainBinding { get; set; }

		/// <summary>
		/// Source string persisted in the model; the MainBinding subscription set up in the
		/// constructor writes new sources here.
		/// </summary>
		public string MainSource
		{
			get
			{
				return _modelItem.MainSource;
			}
			set
			{
				_modelItem.MainSource = value;
				OnPropertyChanged("MainSource");
			}
		}

		#region Control Process

		/// <summary>
		/// Switching type first stores the current control process in the configured list, then
		/// reuses a stored process of the new type or creates one, and assigns it through
		/// ControlProcess so the event wiring is redone. Example: switching from Pump01 to SPID and
		/// back returns the same Pump01 instance with its settings.
		/// </summary>
		public FaceplateTypes SelectedFaceplate
		{
			get
			{
				return _selectedFaceplate;
			}
			set
			{
				if (_selectedFaceplate != value)
				{
					_selectedFaceplate = value;
					AddConfiguredFaceplate(ControlProcess);
					ControlProcess = GetFaceplate(_selectedFaceplate);
					OnPropertyChanged("SelectedFaceplate");
				}
			}
		}

		/// <summary>
		/// Unhooks FaceplateKindChanged from the old view model before replacing the model's
		/// process, so the old view model no longer triggers a rebuild here. A new process without
		/// a view model gets one from the events bus.
		/// </summary>
		public override BaseControlProcess ControlProcess
		{
			get
			{
				return _modelItem.ControlProcess;
			}
			set
			{
				if (_modelItem.ControlProcess != value)
				{
					if (ControlProcess != null && ControlProcess.ViewModel != null)
					{
						WeakEventManager<BaseControlProcessViewModel, EventArgs>.RemoveHandler(ControlProcess.ViewModel, nameof(BaseControlProcessViewModel.FaceplateKindChanged), FaceplateKindChangedHandler);
					}
					_modelItem.ControlProcess = value;
					if (ControlProcess != null)
					{
						if (ControlProcess.ViewModel == null)
						{
							ControlProcess.ViewModel = FaceplatesViewModelManager.GetViewModel(value, _modelItem.EventsBus);
						}
						OnPropertyChanged("ControlProcess");
						OnPropertyChanged("ControlProcessViewModel");
						if (ControlProcess.ViewModel != null)
						{
							// Removing before adding keeps at most one subscription, since a
							// process taken back from the configured list may carry a view model
							// that was already hooked.
							WeakEventManager<BaseControlProcessViewModel, EventArgs>.RemoveHandler(ControlProcess.ViewModel, nameof(BaseControlProcessViewModel.FaceplateKindChanged), FaceplateKindChangedHandler);
							WeakEventManager<BaseControlProcessViewModel, EventArgs>.AddHandler(ControlProcess.ViewModel, nameof(BaseControlProcessViewModel.FaceplateKindChanged), FaceplateKindChangedHandler);
						}
					}
					else
					{
						OnPropertyChanged("ControlProcess");
						OnPropertyChanged("ControlProcessViewModel");
					}
				}
			}
		}
		#endregion Control Process

		/// <summary>
		/// Also notifies IsShowControlWindowCommand. The setter subscribes no bus handler; that
		/// wiring happens in the constructor.
		/// </summary>
		public override CustomCommand CustomCommandType
		{
			get
			{
				return _modelItem.CustomCommandType;
			}
			set
			{
				_modelItem.CustomCommandType = value;
				OnPropertyChanged("CustomCommandType");
				OnPropertyChanged("IsShowControlWindowCommand");
			}
		}

		public override bool BorderAttention
		{
			get
			{
				return _modelItem.BorderAttention;
			}
			set
			{
				_modelItem.BorderAttention = value;
				OnPropertyChanged("BorderAttention");
			}
		}

		public override double AttentionBorderThickness
		{
			get
			{
				return _modelItem.AttentionBorderThickness;
			}
			set
			{
				_modelItem.AttentionBorderThickness = value;
				OnPropertyChanged("AttentionBorderThickness");
			}
		}

		public override DataAccess.CommonBinding.ViewModel.TagBindingViewModel SettingSourceBinding { get; set; }

		public string SettingSourceSource
		{
			get
			{
				return _modelItem.SettingSourceSource;
			}
			set
			{
				_modelItem.SettingSourceSource = value;
				OnPropertyChanged("SettingSourceSource");
			}
		}

		public override double SettingConstantValue
		{
			get
			{
				return _modelItem.SettingConstantValue;
			}
			set
			{
				_modelItem.SettingConstantValue = value;
				OnPropertyChanged("SettingConstantValue");
			}
		}

		public override DataAccess.CommonBinding.ViewModel.TagBindingViewModel SettingDestinationBinding { get; set; }

		public string SettingDestinationSource
		{
			get
			{
				return _modelItem.SettingDestinationSource;
			}
			set
			{
				_modelItem.SettingDestinationSource = value;
				OnPropertyChanged("SettingDestinationSource");
			}
		}

		public override bool AttentionValue
		{
			get
			{
				return _attentionValue;
			}
			set
			{
				SetValue(ref _attentionValue, value);
			}
		}

		/// <summary>
		/// Also raises a change for ItemColor, so anything bound to the colour re-reads it when
		/// alarms are hidden or shown.
		/// </summary>
		public bool HideAlarm
		{
			get
			{
				return _hideAlarm;
			}
			set
			{
				if (_hideAlarm != value)
				{
					SetValue(ref _hideAlarm, value);
					OnPropertyChanged("ItemColor");
				}
			}
		}

		public bool ShowAlarmBorder
		{
			get
			{
				return _showAlarmBorder;
			}
			set
			{
				if (_showAlarmBorder != value)
				{
					SetValue(ref _showAlarmBorder, value);
				}
			}
		}

		/// <summary>
		/// The getter expands the stored value with GetFullPath; the setter stores the form
		/// produced by ConvertPath under the current UsingFullPaths mode.
		/// </summary>
		public string ViewImageSource
		{
			get
			{
				return GetFullPath(_modelItem.ViewImageSource);
			}
			set
			{
				_modelItem.ViewImageSource = ConvertPath(value, UsingFullPaths);
				OnPropertyChanged("ViewImageSource");
			}
		}

		public string PlayerSource
		{
			get
			{
				return GetFullPath(_modelItem.PlayerSource);
			}
			set
			{
				_modelItem.PlayerSource = ConvertPath(value, UsingFullPaths);
				OnPropertyChanged("PlayerSource");
			}
		}

		public override bool IsVisible
		{
			get
			{
				return _modelItem.IsVisible;
			}
			set
			{
				_modelItem.IsVisible = value;
				OnPropertyChanged("IsVisible");
			}
		}

		public override DataAccess.CommonBinding.ViewModel.TagBindingViewModel VisibilityBinding { get; set; }

		public string VisibilitySource
		{
			get
			{
				return _modelItem.VisibilitySource;
			}
			set
			{
				_modelItem.VisibilitySource = value;
				OnPropertyChanged("VisibilitySource");
			}
		}

		public override int VisibleValue
		{
			get
			{
				return _modelItem.VisibleValue;
			}
			set
			{
				_modelItem.VisibleValue = value;
				OnPropertyChanged("VisibleValue");
			}
		}

		public override int InvisibleValue
		{
			get
			{
				return _modelItem.InvisibleValue;
			}
			set
			{
				_modelItem.InvisibleValue = value;
				OnPropertyChanged("InvisibleValue");
			}
		}

		public override Color HighlightColor
		{
			get
			{
				return _modelItem.HighlightColor;
			}
			set
			{
				_modelItem.HighlightColor = value;
				OnPropertyChanged("HighlightColor");
			}
		}

		public override bool ShowHoverBorder
		{
			get
			{
				return _modelItem.ShowHoverBorder;
			}
			set
			{
				_modelItem.ShowHoverBorder = value;
				OnPropertyChanged("ShowHoverBorder");
			}
		}

		public override double HoverBorderThickness
		{
			get
			{
				return _modelItem.HoverBorderThickness;
			}
			set
			{
				_modelItem.HoverBorderThickness = value;
				OnPropertyChanged("HoverBorderThickness");
			}
		}

		public override bool ShowSelectedBorder
		{
			get
			{
				return _modelItem.ShowSelectedBorder;
			}
			set
			{
				_modelItem.ShowSelectedBorder = value;
				OnPropertyChanged("ShowSelectedBorder");
			}
		}

		public override double SelectedBorderThickness
		{
			get
			{
				return _modelItem.SelectedBorderThickness;
			}
			set
			{
				_modelItem.SelectedBorderThickness = value;
				OnPropertyChanged("SelectedBorderThickness");
			}
		}

		public bool FlipHorizontal
		{
			get
			{
				return _modelItem.FlipHorizontal;
			}
			set
			{
				_modelItem.FlipHorizontal = value;
				OnPropertyChanged("FlipHorizontal");
			}
		}

		public bool FlipVertical
		{
			get
			{
				return _modelItem.FlipVertical;
			}
			set
			{
				_modelItem.FlipVertical = value;
				OnPropertyChanged("FlipVertical");
			}
		}

		public override bool SelectedView
		{
			get
			{
				return _selectedView;
			}
			set
			{
				if (_selectedView != value)
				{
					SetValue(ref _selectedView, value);
				}
			}
		}

		/// <summary>
		/// True only with a control process that has a view model and is not of the None kind; it
		/// gates both CommandHandler's control window case and ShowFaceplate.
		/// </summary>
		public override bool IsSelfShowFaceplateAvailable
		{
			get
			{
				return ControlProcess != null && ControlProcess.ViewModel != null && !ControlProcess.IsNone;
			}
		}

		/// <summary>
		/// Re-assigns each non-empty path to itself: the getter expands it to a full path and the
		/// setter converts it under the new mode, so stored paths switch form. Empty paths are left
		/// as they are.
		/// </summary>
		public override bool UsingFullPaths
		{
			get
			{
				return _usingFullPaths;
			}
			set
			{
				_usingFullPaths = value;
				if (!string.IsNullOrEmpty(_modelItem.ViewImageSource))
				{
					ViewImageSource = ViewImageSource;
				}
				if (!string.IsNullOrEmpty(_modelItem.PlayerSource))
				{
					PlayerSource = PlayerSource;
				}
			}
		}

		public override string FileName
		{
			get
			{
				return _modelItem.FileName;
			}
		}

		public override BaseViewModel Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
				OnParentChanged();
			}
		}

		public override bool IsItem
		{
			get
			{
				return true;
			}
		}

		#region Mouse
		public ICommand OpenTabFormCommand { get; set; }
		public ICommand CopyCommand { get; set; }
		public ICommand CopySettingsCommand { get; set; }
		public ICommand OpenViewImageCommand { get; set; }
		public ICommand OpenPlayerCommand { get; set; }
		public ICommand MouseDownCommand { get; set; }
		public ICommand MouseMoveCommand { get; set; }
		public ICommand MouseUpCommand { get; set; }

		public ICommand ResizeLeftMouseDownCommand { get; set; }
		public ICommand ResizeLeftMouseMoveCommand { get; set; }
		public ICommand ResizeLeftMouseUpCommand { get; set; }

		public ICommand ResizeTopMouseDownCommand { get; set; }
		public ICommand ResizeTopMouseMoveCommand { get; set; }
		public ICommand ResizeTopMouseUpCommand { get; set; }

		public ICommand ResizeRightMouseDownCommand { get; set; }
		public ICommand ResizeRightMouseMoveCommand { get; set; }
		public ICommand ResizeRightMouseUpCommand { get; set; }

		public ICommand ResizeBottomMouseDownCommand { get; set; }
		public ICommand ResizeBottomMouseMoveCommand { get; set; }
		public ICommand ResizeBottomMouseUpCommand { get; set; }

		public ICommand TransitionToFormCommand { get; set; }
		public ICommand GroupCommand { get; set; }
		#endregion Mouse
		#endregion Properties

		#region Methods
		/// <summary>
		/// Viewer only. Builds an AlarmOwner keyed by the item's full name from the main binding
		/// and, when present, every binding of the control process, and registers it only if any
		/// binding is set. Each call that registers adds another set of storage event
		/// subscriptions.
		/// </summary>
		public override void InitAlarms()
		{
			if (UsedInViewer)
			{
				// The full name is computed once and reused; every alarm handler below matches
				// events against it.
				if (string.IsNullOrEmpty(ItemFullName))
				{
					ItemFullName = GetPathInsideProject();
				}
				AlarmOwner alarmOwner = new AlarmOwner
				{
					ItemFullName = ItemFullName
				};
				alarmOwner.Add(MainBinding.CurrentBinding);
				if (ControlProcess != null && ControlProcess.ViewModel != null)
				{
					ControlProcess.ViewModel.ItemFullName = ItemFullName;
					// The control process view model receives the same full name and the parent's
					// location, so Parent must be set at this point.
					ControlProcess.ViewModel.Location = Parent.GetLocation();
					alarmOwner.AddRange(ControlProcess.GetAllBindings());
				}
				if (alarmOwner.IsAnySet)
				{
					AmbientContext.AlarmStorageContext.Storage.AddStorage(alarmOwner);
					AmbientContext.AlarmStorageContext.Storage.AddItemEvent += AddItemEventHandler;
					AmbientContext.AlarmStorageContext.Storage.AddItemsEvent += AddItemsEventHandler;
					AmbientContext.AlarmStorageContext.Storage.UpdateItemEvent += UpdateItemEventHandler;
					AmbientContext.AlarmStorageContext.Storage.UpdateItemsEvent += UpdateItemsEventHandler;
					AmbientContext.AlarmStorageContext.Storage.RemovedItemsEvent += RemovedItemsEventHandler;
				}
			}
		}

		/// <summary>
		/// With a form file name, the item file is placed beside the form as Name plus .item:
		/// forms\Main.form with name Pump1 gives forms\Pump1.item. A null or empty name keeps the
		/// current FileName.
		/// </summary>
		public override void Save(string formFileName)
		{
			if (!string.IsNullOrEmpty(formFileName))
			{
				_modelItem.FileName = Path.Combine(Path.GetDirectoryName(formFileName), this.Name + ".item");
			}
			_modelItem.Save();
		}

		public override void Save()
		{
			_modelItem.Save();
		}

		/// <summary>
		/// Name takes the new name without its extension, then the model renames its file and
		/// saves.
		/// </summary>
		public override void Rename(string itemName)
		{
			Name = Path.GetFileNameWithoutExtension(itemName);
			_modelItem.Rename(itemName);
			_modelItem.Save();
		}

		public override void AddModelTo(List<ModelFormItem> items)
		{
			items.Add(_modelItem);
		}

		public override void RemoveModelFrom(List<ModelFormItem> items)
		{
			items.Remove(_modelItem);
		}

		/// <summary>
		/// Does nothing outside the viewer or while the item has no full name; otherwise
		/// acknowledges every stored alarm under that name.
		/// </summary>
		public override void AcknowledgeAll()
		{
			if (UsedInViewer)
			{
				if (!string.IsNullOrEmpty(ItemFullName))
				{
					AmbientContext.AlarmStorageContext.Storage.Acknowledge(ItemFullName);
				}
			}
		}
		
		/// <summary>
		/// With no stored alarms for this item, the previous AttentionValue, HasAlarm and most
		/// important alarm are kept unchanged and no evaluation event is raised.
		/// </summary>
		protected void EvaluateAttentionValue()
		{
			if (UsedInViewer)
			{
				if (!string.IsNullOrEmpty(ItemFullName))
				{
					var alarms = AmbientContext.AlarmStorageContext.Storage.Get(ItemFullName);
					if (alarms.Any())
					{
						AttentionValue = AlarmItem.HasUnacknowledgedActiveAlarmItem(alarms);
						HasAlarm = AlarmItem.HasActiveAlarmItem(alarms);
						MostImportantActiveAlarm = AlarmItem.GetMostImportantActiveAlarmItem(alarms);
						OnEvaluatedAlarmSignsEvent();
					}
				}
			}
		}

		/// <summary>
		/// Writes the fixed SettingConstantValue to the destination tag; virtual so derived items
		/// can change what is written.
		/// </summary>
		protected virtual void SetConstantValueToVariable()
		{
			ServiceContext.DataAccessProvider.Write(SettingDestinationBinding.CurrentBinding, SettingConstantValue);
		}

		/// <summary>
		/// Copies the value currently held by the setting source binding to the destination tag;
		/// both bindings are registered in the constructor when their sources are set.
		/// </summary>
		protected void CopyValueFromOneToAnother()
		{
			ServiceContext.DataAccessProvider.Write(SettingDestinationBinding.CurrentBinding, SettingSourceBinding.Value);
		}

		/// <summary>
		/// Returns a trend variable only when the main binding is checked and has a scale, taking
		/// the high and low limits, unit and format from that scale; otherwise null.
		/// </summary>
		public override CurrentTrendVariable GetTrendItem()
		{
			if (MainBinding.IsChecked && MainBinding.Scale != null)
			{
				CurrentTrendVariable model = new CurrentTrendVariable(MainBinding.Source, MainBinding.CurrentBinding.GetParameter(), String.Empty, MainBinding.Scale.MeasureUnit)
				{
					IsDisplayedOnPlot = true,
					High = MainBinding.Scale.Maximum,
					Low = MainBinding.Scale.Minimum,
				};

				model.SetFormat(MainBinding.Scale.Format);

				return model;
			}

			return null;
		}

		public override void InitActions()
		{
			ControlProcessViewModel?.InitActions();
		}

		public override void ClearActions()
		{
		}

		/// <summary>
		/// Asks for OK/Cancel confirmation. On OK the model removes itself and the parent is told,
		/// so it can drop this item.
		/// </summary>
		private void ExecuteRemoveCommand(object parameter)
		{
			if (MessageBox.Show(Application.Current.MainWindow, "Удалить " + Name + "?", "Удаление", MessageBoxButton.OKCancel,
				MessageBoxImage.Question) == MessageBoxResult.OK)
			{
				_modelItem.Remove();
				Parent?.ItemRemovedHandler(this);
			}
		}

		private void ExecuteOpenTabFormCommand(object parameter)
		{
			Parent?.OpenTabFormHandler(this);
		}

		private void ExecuteRenameCommand(object parameter)
		{
			Parent?.RenameItemHandler(this);
		}

		/// <summary>
		/// Copies from the whole editor selection, not just this item: group view models go to
		/// GroupCopies and form items to ItemCopies.
		/// </summary>
		private void ExecuteCopyCommand(object parameter)
		{
			CopyService.GroupCopies = EditorMainViewModel.SelectedItems.Where(e => e is GroupViewModel).ToArray();
			CopyService.ItemCopies = EditorMainViewModel.SelectedItems.Where(e => e is IFormItemViewModel).ToArray();
		}

		private void ExecuteCopySettingsCommand(object parameter)
		{
			_modelItem.Project.ShowCopyItemSettings(this);
		}

		/// <summary>
		/// The dialog starts from the last opened image, and a choice is accepted only if the file
		/// exists; the setting is then updated for the next dialog.
		/// </summary>
		private void ExecuteOpenViewImageCommand(object parameter)
		{
			string filePath = Trainer.InputDialogs.StandartDialogs.WindowsDialogs.SelectFileToOpen(_settings.LastOpenedViewImage,
				string.Empty, "Images|*.bmp;*.gif;*.jpg;*.png", 1);

			if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
			{
				ViewImageSource = filePath;
				_settings.LastOpenedViewImage = filePath;
			}
		}

		/// <summary>
		/// Same pattern as the image picker, restricted to executables and remembered in the player
		/// executable setting.
		/// </summary>
		private void ExecuteOpenPlayerCommand(object parameter)
		{
			string filePath = Trainer.InputDialogs.StandartDialogs.WindowsDialogs.SelectFileToOpen(_settings.ImagePlayerExecutable,
				string.Empty, "Исполняемый файл Image Player|*.exe", 1);

			if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
			{
				PlayerSource = filePath;
				_settings.ImagePlayerExecutable = filePath;
			}
		}

		/// <summary>
		/// Viewer only. When selected borders are shown, the first click clears the parent's
		/// selection and selects this item without running the command; a later click while it is
		/// still selected runs it. Without selected borders the command runs at once.
		/// </summary>
		public override void ExecuteCustomCommand(object parameter)
		{
			if (!UsedInViewer)
			{
				return;
			}
			if (!SelectedView && ShowSelectedBorder)
			{
				Parent?.UnselectItems();
				SelectedView = true;
				return;
			}
			CommandHandler();
		}
		
		/// <summary>
		/// Dispatches on CustomCommandType; any type not listed does nothing. The transition is
		/// skipped with an empty form name, and the control window when no faceplate is available.
		/// </summary>
		public override void CommandHandler()
		{
			switch (CustomCommandType)
			{
				case CustomCommand.TransitionToForm:
					if (!String.IsNullOrEmpty(TransitionToFormName))
					{
						OnTransitionToFormEvent(TransitionToFormName);
					}
					break;
				case CustomCommand.ShowControlWindow:
					if (IsSelfShowFaceplateAvailable)
					{
						ShowFaceplate();
					}
					break;
				case CustomCommand.AckTheForm:
					OnAckTheFormEvent();
					break;
				case CustomCommand.BackwardToForm:
					OnBackwardToFormEvent();
					break;
                case CustomCommand.ForwardToForm:
                    OnForwardToFormEvent();
                    break;
                case CustomCommand.PreviousToForm:
					OnPreviousToFormEvent();
					break;
				case CustomCommand.NextToForm:
					OnNextToFormEvent();
					break;
				case CustomCommand.AcknowledgeAll:
					OnAcknowledgeAllEvent();
					break;
				case CustomCommand.SettingConstantValueToVariable:
					SetConstantValueToVariable();
					break;
				case CustomCommand.CopyingValueFromOneToAnother:
					CopyValueFromOneToAnother();
					break;
				case CustomCommand.ViewImage:
					PanoDialogView.Show(ViewImageSource);
					break;
				case CustomCommand.CloseWindowForm:
					Parent.CloseWindowForm();
					break;
			}		
		}

		/// <summary>
		/// Enabled only when the target name is set and is one of the project's form names.
		/// </summary>
		protected virtual bool CanExecuteTransitionToFormCommand(object parameter)
		{
			return !String.IsNullOrEmpty(TransitionToFormName) && ProjectFormsNames.Contains(TransitionToFormName);
		}

		protected virtual void ExecuteTransitionToFormCommand(object parameter)
		{
			if (!String.IsNullOrEmpty(TransitionToFormName))
			{
				OnTransitionToFormEvent(TransitionToFormName);
			}
		}

		/// <summary>
		/// Grouping is offered only for items placed directly on a form, not for items inside a
		/// group.
		/// </summary>
		private bool CanExecuteGroupCommand(object parameter)
		{
			return Parent.IsForm;
		}

		private void ExecuteGroupCommand(object parameter)
		{
			Parent?.Grouping();
		}
		#region Mouse
		/// <summary>
		/// Up and Left require a coordinate above 1, so Y = 1.5 may step to 0.5 while Y = 1 is
		/// disabled.
		/// </summary>
		private bool CanExecuteUpCommand(object parameter)
		{
			return Y > 1;
		}

		private void ExecuteUpCommand(object parameter)
		{
			Y = Y - 1;
		}

		/// <summary>
		/// The right edge must stay below 1919: at X = 1800, width 118 gives 1918 and may step,
		/// width 119 gives 1919 and may not. Down uses the same rule with height and 1079.
		/// </summary>
		private bool CanExecuteRightCommand(object parameter)
		{
			return X + ItemWidth < 1919;
		}

		private void ExecuteRightCommand(object parameter)
		{
			X = X + 1;
		}

		private bool CanExecuteDownCommand(object parameter)
		{
			return Y + ItemHeight < 1079;
		}

		private void ExecuteDownCommand(object parameter)
		{
			Y = Y + 1;
		}

		private bool CanExecuteLeftCommand(object parameter)
		{
			return X > 1;
		}

		private void ExecuteLeftCommand(object parameter)
		{
			X = X - 1;
		}

		/// <summary>
		/// Left press only. Stores the start point, captures the mouse on the pressed element so
		/// later moves still reach it, then toggles selection in multi-select or selects otherwise.
		/// Selection changes even when items are globally locked; only the move handler checks the
		/// lock.
		/// </summary>
		private void ExecuteMouseDownCommand(object parameter)
		{
			if (parameter is MouseButtonEventArgs)
			{
				var eargs = parameter as MouseButtonEventArgs;
				if (eargs != null && eargs.Source is IInputElement && eargs.LeftButton == MouseButtonState.Pressed)
				{
					_movePoint = eargs.GetPosition(Application.Current.MainWindow);
					((IInputElement)eargs.Source).CaptureMouse();
					if (EditorMainViewModel.IsMultiSelected)
					{
						Selected = !Selected;
					}
					else
					{
						Selected = true;
					}
				}
			}
		}

		/// <summary>
		/// Moves by the zoom-corrected distance since the last event and then moves the anchor to
		/// the current position, so each step is relative. Example: a 30 pixel drag at FormZoom 1.5
		/// gives a delta of 20. The parent's MoveCanvasContent applies the move rather than this
		/// method changing X and Y.
		/// </summary>
		protected virtual void ExecuteMouseMoveCommand(object parameter)
		{
			if (IsGlobalLockedItems)
			{
				return;
			}
			if (!_movePoint.HasValue)
			{
				return;
			}

			if (parameter is MouseEventArgs)
			{
				var eargs = parameter as MouseEventArgs;
				if (eargs != null && eargs.LeftButton == MouseButtonState.Pressed)
				{
					Point currentPosition = eargs.GetPosition(Application.Current.MainWindow);
					Point delta = currentPosition - (Vector)_movePoint.Value;

					delta = new Point(delta.X / FormZoom, delta.Y / FormZoom);
					Parent?.MoveCanvasContent(delta);
					_movePoint = currentPosition;
				}
			}
		}

		/// <summary>
		/// Clears the anchor and releases the capture taken on mouse-down, ending the drag.
		/// </summary>
		private void ExecuteMouseUpCommand(object parameter)
		{
			if (parameter is MouseButtonEventArgs)
			{
				var eargs = parameter as MouseButtonEventArgs;
				if (eargs != null && eargs.Source is IInputElement && eargs.LeftButton == MouseButtonState.Released)
				{
					_movePoint = null;
					((IInputElement)eargs.Source).ReleaseMouseCapture();
				}
			}
		}

		/// <summary>
		/// Same capture pattern as MouseDown, without any selection change.
		/// </summary>
		private void ExecuteResizeLeftMouseDownCommand(object parameter)
		{
			if (parameter is MouseButtonEventArgs)
			{
				var eargs = parameter as MouseButtonEventArgs;
				if (eargs != null && eargs.Source is IInputElement && eargs.LeftButton == MouseButtonState.Pressed)
				{
					_resizeLeftPoint = eargs.GetPosition(Application.Current.MainWindow);
					((IInputElement)eargs.Source).CaptureMouse();
				}
			}
		}

		/// <summary>
		/// Dragging the left edge right by d shrinks the width by d and shifts X by d, so the right
		/// edge stays put. Example: width 50 and delta 10 give X + 10 and width 40. A step that
		/// would leave width 1 or less is dropped, but the anchor still advances.
		/// </summary>
		private void ExecuteResizeLeftMouseMoveCommand(object parameter)
		{
			if (IsGlobalLockedItems)
			{
				return;
			}
			if (!_resizeLeftPoint.HasValue)
			{
				return;
			}

			if (parameter is MouseEventArgs)
			{
				var eargs = parameter as MouseEventArgs;
				if (eargs != null && eargs.LeftButton == MouseButtonState.Pressed)
				{
					Point currentPosition = eargs.GetPosition(Application.Current.MainWindow);
					Point delta = currentPosition - (Vector)_resizeLeftPoint.Value;

					delta = new Point(delta.X / FormZoom, delta.Y / FormZoom);
					double newWidth = ItemWidth - delta.X;
					if (newWidth > 1)
					{
						X = X + delta.X;
						ItemWidth = newWidth;
					}
					_resizeLeftPoint = currentPosition;
				}
			}
		}

		private void ExecuteResizeLeftMouseUpCommand(object parameter)
		{
			if (parameter is MouseButtonEventArgs)
			{
				var eargs = parameter as MouseButtonEventArgs;
				if (eargs != null && eargs.Source is IInputElement && eargs.LeftButton == MouseButtonState.Released)
				{
					_resizeLeftPoint = null;
					((IInputElement)eargs.Source).ReleaseMouseCapture();
				}
			}
		}

		private void ExecuteResizeTopMouseDownCommand(object parameter)
		{
			if (parameter is MouseButtonEventArgs)
			{
				var eargs = parameter as MouseButtonEventArgs;
				if (eargs != null && eargs.Source is IInputElement && eargs.LeftButton == MouseButtonState.Pressed)
				{
					_resizeTopPoint = eargs.GetPosition(Application.Current.MainWindow);
					((IInputElement)eargs.Source).CaptureMouse();
				}
			}
		}

		/// <summary>
		/// Same as the left edge on the vertical axis: Y moves by the delta and the height shrinks
		/// by it, keeping the bottom edge fixed and the height above 1.
		/// </summary>
		private void ExecuteResizeTopMouseMoveCommand(object parameter)
		{
			if (IsGlobalLockedItems)
			{
				return;
			}
			if (!_resizeTopPoint.HasValue)
			{
				return;
			}

			if (parameter is MouseEventArgs)
			{
				var eargs = parameter as MouseEventArgs;
				if (eargs != null && eargs.LeftButton == MouseButtonState.Pressed)
				{
					Point currentPosition = eargs.GetPosition(Application.Current.MainWindow);
					Point delta = currentPosition - (Vector)_resizeTopPoint.Value;

					delta = new Point(delta.X / FormZoom, delta.Y / FormZoom);
					double newHeight = ItemHeight - delta.Y;
					if (newHeight > 1)
					{
						Y = Y + delta.Y;
						ItemHeight = newHeight;
					}
					_resizeTopPoint = currentPosition;
				}
			}
		}

		private void ExecuteResizeTopMouseUpCommand(object parameter)
		{
			if (parameter is MouseButtonEventArgs)
			{
				var eargs = parameter as MouseButtonEventArgs;
				if (eargs != null && eargs.Source is IInputElement && eargs.LeftButton == MouseButtonState.Released)
				{
					_resizeTopPoint = null;
					((IInputElement)eargs.Source).ReleaseMouseCapture();
				}
			}
		}

		private void ExecuteResizeRightMouseDownCommand(object parameter)
		{
			if (parameter is MouseButtonEventArgs)
			{
				var eargs = parameter as MouseButtonEventArgs;
				if (eargs != null && eargs.Source is IInputElement && eargs.LeftButton == MouseButtonState.Pressed)
				{
					_resizeRightPoint = eargs.GetPosition(Application.Current.MainWindow);
					((IInputElement)eargs.Source).CaptureMouse();
				}
			}
		}

		/// <summary>
		/// Only the width changes and X is kept, so the left edge stays put; a width of 1 or less
		/// is rejected.
		/// </summary>
		private void ExecuteResizeRightMouseMoveCommand(object parameter)
		{
			if (IsGlobalLockedItems)
			{
				return;
			}
			if (!_resizeRightPoint.HasValue)
			{
				return;
			}

			if (parameter is MouseEventArgs)
			{
				var eargs = parameter as MouseEventArgs;
				if (eargs != null && eargs.LeftButton == MouseButtonState.Pressed)
				{
					Point currentPosition = eargs.GetPosition(Application.Current.MainWindow);
					Point delta = currentPosition - (Vector)_resizeRightPoint.Value;

					delta = new Point(delta.X / FormZoom, delta.Y / FormZoom);
					double newWidth = ItemWidth + delta.X;
					if (newWidth > 1)
					{
						ItemWidth = newWidth;
					}
					_resizeRightPoint = currentPosition;
				}
			}
		}

		private void ExecuteResizeRightMouseUpCommand(object parameter)
		{
			if (parameter is MouseButtonEventArgs)
			{
				var eargs = parameter as MouseButtonEventArgs;
				if (eargs != null && eargs.Source is IInputElement && eargs.LeftButton == MouseButtonState.Released)
				{
					_resizeRightPoint = null;
					((IInputElement)eargs.Source).ReleaseMouseCapture();
				}
			}
		}

		private void ExecuteResizeBottomMouseDownCommand(object parameter)
		{
			if (parameter is MouseButtonEventArgs)
			{
				var eargs = parameter as MouseButtonEventArgs;
				if (eargs != null && eargs.Source is IInputElement && eargs.LeftButton == MouseButtonState.Pressed)
				{
					_resizeBottomPoint = eargs.GetPosition(Application.Current.MainWindow);
					((IInputElement)eargs.Source).CaptureMouse();
				}
			}
		}

		/// <summary>
		/// Only the height changes and Y is kept, so the top edge stays put; a height of 1 or less
		/// is rejected.
		/// </summary>
		private void ExecuteResizeBottomMouseMoveCommand(object parameter)
		{
			if (IsGlobalLockedItems)
			{
				return;
			}
			if (!_resizeBottomPoint.HasValue)
			{
				return;
			}

			if (parameter is MouseEventArgs)
			{
				var eargs = parameter as MouseEventArgs;
				if (eargs != null && eargs.LeftButton == MouseButtonState.Pressed)
				{
					Point currentPosition = eargs.GetPosition(Application.Current.MainWindow);
					Point delta = currentPosition - (Vector)_resizeBottomPoint.Value;

					delta = new Point(delta.X / FormZoom, delta.Y / FormZoom);
					double newHeight = ItemHeight + delta.Y;
					if (newHeight > 1)
					{
						ItemHeight = newHeight;
					}
					_resizeBottomPoint = currentPosition;
				}
			}
		}

		private void ExecuteResizeBottomMouseUpCommand(object parameter)
		{
			if (parameter is MouseButtonEventArgs)
			{
				var eargs = parameter as MouseButtonEventArgs;
				if (eargs != null && eargs.Source is IInputElement && eargs.LeftButton == MouseButtonState.Released)
				{
					_resizeBottomPoint = null;
					((IInputElement)eargs.Source).ReleaseMouseCapture();
				}
			}
		}
		#endregion Mouse
		protected override bool CanExecuteGoToCommand(object parameter)
		{
			return true;
		}

		/// <summary>
		/// Asks the events bus handler to transition to the form named after this item's parent.
		/// </summary>
		protected override void ExecuteGoToCommand(object parameter)
		{
			_modelItem.EventsBus.TransitionToFormEventHandler(this, new TransitionToFormEventArgs(Parent.Name));
		}

		protected virtual void MainBindingReadedHandler(object sender, ValueReadedEventArgs args)
		{
		}

		/// <summary>
		/// Equal to VisibleValue shows the item, equal to InvisibleValue hides it, and any other
		/// value leaves IsVisible unchanged. If both values are equal, VisibleValue wins because it
		/// is checked first.
		/// </summary>
		protected virtual void VisibilityBindingReadedHandler(object sender, ValueReadedEventArgs args)
		{
			int valueReaded = args.ToInt();
			if (valueReaded == VisibleValue)
			{
				IsVisible = true;
				return;
			}
			else if (valueReaded == InvisibleValue)
			{
				IsVisible = false;
				return;
			}
		}

		protected virtual void PulseTimerHandler(object sender, System.Timers.ElapsedEventArgs e)
		{
		}

		/// <summary>
		/// Rebuilds the control process view model when its kind changes: unhooks the old one, asks
		/// the manager for a new one, notifies ControlProcessViewModel and hooks the new one if it
		/// is not null.
		/// </summary>
		private void FaceplateKindChangedHandler(object sender, EventArgs e)
		{
			if (sender is BaseControlProcessViewModel && ControlProcess != null && ControlProcess.ViewModel != null)
			{
				WeakEventManager<BaseControlProcessViewModel, EventArgs>.RemoveHandler(ControlProcess.ViewModel, nameof(BaseControlProcessViewModel.FaceplateKindChanged), FaceplateKindChangedHandler);
				ControlProcess.ViewModel = FaceplatesViewModelManager.GetViewModel(ControlProcess, _modelItem.EventsBus);
				OnPropertyChanged("ControlProcessViewModel");
				if (ControlProcess.ViewModel != null)
				{
					WeakEventManager<BaseControlProcessViewModel, EventArgs>.AddHandler(ControlProcess.ViewModel, nameof(BaseControlProcessViewModel.FaceplateKindChanged), FaceplateKindChangedHandler);
				}
			}
		}

		/// <summary>
		/// Storage events cover all registered owners, so each handler filters by ItemFullName
		/// before taking the group state and re-evaluating attention.
		/// </summary>
		protected virtual void AddItemEventHandler(object sender, AlarmItemEventArgs e)
		{
			if (e.Alarm.ItemFullName == ItemFullName)
			{
				GroupState = e.GroupState;
				EvaluateAttentionValue();
			}
		}

		/// <summary>
		/// For batches only the last entry for this item's full name is used; null means the batch
		/// does not touch this item.
		/// </summary>
		protected virtual void AddItemsEventHandler(object sender, AlarmItemsEventArgs e)
		{
			AlarmItemEventArgs lastArgs = e.GetLastItemArgs(ItemFullName);
			if (lastArgs != null)
			{
				GroupState = lastArgs.GroupState;
				EvaluateAttentionValue();
			}
		}

		protected virtual void UpdateItemEventHandler(object sender, AlarmItemEventArgs e)
		{
			if (e.Alarm.ItemFullName == ItemFullName)
			{
				GroupState = e.GroupState;
				EvaluateAttentionValue();
			}
		}

		protected virtual void UpdateItemsEventHandler(object sender, AlarmItemsEventArgs e)
		{
			AlarmItemEventArgs lastArgs = e.GetLastItemArgs(ItemFullName);
			if (lastArgs != null)
			{
				GroupState = lastArgs.GroupState;
				EvaluateAttentionValue();
			}
		}

		protected virtual void RemovedItemsEventHandler(object sender, AlarmItemsEventArgs e)
		{
			AlarmItemEventArgs lastArgs = e.GetLastItemArgs(ItemFullName);
			if (lastArgs != null)
			{
				GroupState = lastArgs.GroupState;
				EvaluateAttentionValue();
			}
		}

		/// <summary>
		/// Starts the player executable with the image path as its single argument, only when both
		/// files exist; UseShellExecute false runs the executable directly.
		/// </summary>
		private void RunProcessViewImage()
		{
			if (File.Exists(ViewImageSource) && File.Exists(PlayerSource))
			{
				System.Diagnostics.Process playImageProcess = new System.Diagnostics.Process()
				{
					StartInfo = new System.Diagnostics.ProcessStartInfo()
					{
						UseShellExecute = false,
						FileName = PlayerSource,
						ArgumentList = { ViewImageSource }
					}
				};

				playImageProcess.Start();
			}
		}

		/// <summary>
		/// Reflection access goes to the model rather than this view model, so the members listed,
		/// read and written are the persisted ones.
		/// </summary>
		public override List<MemberInfo> GetMembers()
		{
			return Members.GetMembers(_modelItem);
		}
		public override object GetMemberValue(MemberInfo memberInfo)
		{
			return Members.GetValue<object>(memberInfo, _modelItem);
		}
		public override void SetMemberValue(MemberInfo memberInfo, object value)
		{
			Members.SetValue(memberInfo, _modelItem, value);
		}

		/// <summary>
		/// Stores each process at most once; null is ignored.
		/// </summary>
		private void AddConfiguredFaceplate(BaseControlProcess faceplate)
		{
			if (faceplate != null && !_configuredFaceplates.Contains(faceplate))
			{
				_configuredFaceplates.Add(faceplate);
			}
		}

		/// <summary>
		/// Returns the first stored process of the requested kind, or null. The default branch
		/// covers None and any type not listed.
		/// </summary>
		private BaseControlProcess GetConfiguredFaceplate(FaceplateTypes faceplateType)
		{
			switch (faceplateType)
			{
				case FaceplateTypes.MonAnS:
					return _configuredFaceplates.FirstOrDefault(e => e.IsAnalog);
				case FaceplateTypes.ElectroValve01:
					return _configuredFaceplates.FirstOrDefault(e => e.IsElectroValve01);
				case FaceplateTypes.ElectroValve02:
					return _configuredFaceplates.FirstOrDefault(e => e.IsElectroValve02);
				case FaceplateTypes.RegValve01:
					return _configuredFaceplates.FirstOrDefault(e => e.IsRegValve01);
				case FaceplateTypes.RegValve02:
					return _configuredFaceplates.FirstOrDefault(e => e.IsRegValve02);
				case FaceplateTypes.SPID:
					return _configuredFaceplates.FirstOrDefault(e => e.IsSPID);
				case FaceplateTypes.Pump01:
					return _configuredFaceplates.FirstOrDefault(e => e.IsPump01);
				case FaceplateTypes.Pump02:
					return _configuredFaceplates.FirstOrDefault(e => e.IsPump02);
				case FaceplateTypes.AVO01:
					return _configuredFaceplates.FirstOrDefault(e => e.IsAVO01);
				case FaceplateTypes.CustomValve01:
					return _configuredFaceplates.FirstOrDefault(e => e.IsCustomValve01);
				case FaceplateTypes.Louvers01:
					return _configuredFaceplates.FirstOrDefault(e => e.IsLouvers01);
				default:
					return _configuredFaceplates.FirstOrDefault(e => e.IsNone);
			}
		}

		/// <summary>
		/// Falls back to a new process of the type from BaseControlProcess when none was configured
		/// before.
		/// </summary>
		private BaseControlProcess GetFaceplate(FaceplateTypes faceplateType)
		{
			BaseControlProcess faceplate = GetConfiguredFaceplate(faceplateType);
			if (faceplate == null)
			{
				faceplate = BaseControlProcess.GetFaceplate(faceplateType);
			}
			return faceplate;
		}

		/// <summary>
		/// Tries to bring the previous dialog forward; if ActivateFaceplate returns false, a new
		/// dialog is opened for the current view model and kept for the next call.
		/// </summary>
		public override void ShowFaceplate()
		{
			if (IsSelfShowFaceplateAvailable)
			{
				if (!Trainer.Model.FaceplateWindowSlot.ActivateFaceplate(_faceplate))
				{
					_faceplate = GeneralDialogView.Show(ControlProcess.ViewModel);
				}
			}
		}
		#endregion Methods
	}
}
