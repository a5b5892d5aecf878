/*
 * Represents one named tag (Source) holding its latest value, a timestamp, alarm limits and scale.
 * A value can arrive in two ways. The Value setter raises ValueReaded at once.
 * SetValueWithoutEventValueReadedInvoke stores the value quietly and marks it pending, and a later
 * ForceValueReadedInvoke turns that into a single event, or into FailedReaded while the descriptor
 * is missing or failed. One lock guards the value, its ticks and the pending flag. Save writes the
 * members not marked XmlIgnore (Source, Limits, Scale) to FileName.
 */
using Shared.Other;
using Shared.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Trainer.CustomEventArgs;
using Trainer.Settings.Common;

namespace DataAccess.CommonBinding
{
	[Serializable]
	public class TagBinding
	{
		[XmlIgnore]
		public bool IsNotSet => string.IsNullOrEmpty(Source);

		[XmlIgnore]
		public bool IsSet => !string.IsNullOrEmpty(Source);

		public string Source { get; set; }

		[XmlIgnore]
		private IComparable _value;
		[XmlIgnore]
		public IComparable Value
		{
			get { return _value; }
			set
			{
				// The event fires inside the lock, and the pending flag is cleared because this
				// event already reports the new value.
				lock (_lockObject)
				{
					_value = value;
					_ticks = DateTime.Now.Ticks;

					OnValueReaded();
					_forceValueReadedInvokeEnabled = false;
				}
			}
		}

		[XmlIgnore]
		private long? _ticks;
		[XmlIgnore]
		public long? Ticks { get { return _ticks; } }

		/// <summary>
		/// Set by quiet writes and by ResetValue; ForceValueReadedInvoke raises one event for it
		/// and clears it.
		/// </summary>
		[XmlIgnore]
		private volatile bool _forceValueReadedInvokeEnabled;

		[XmlIgnore]
		public bool NotifyOnlyByChanged { get; set; }

		public AlarmLimits Limits { get; set; }
		public ValueScale Scale { get; set; }

		[XmlIgnore]
		public VariableDescriptor.DescriptorBase Descriptor { get; set; }
		[XmlIgnore]
		public bool IsFailed => Descriptor == null || Descriptor.IsFailed;

		[XmlIgnore]
		public bool IsLicensed => _tagPrefixesAllowed.Any(sourcePrefix => Source.StartsWith(sourcePrefix));

		[XmlIgnore]
		private bool _isImitationMode;
		[XmlIgnore]
		public bool IsImitationMode
		{
			get { return _isImitationMode; }
			set { _isImitationMode = value; }
		}

		public event EventHandler<ValueReadedEventArgs> ValueReaded;
		public event EventHandler<FailedReadedEventArgs> FailedReaded;

		[XmlIgnore]
		private object _lockObject = new object();
		/// <summary>
		/// Static, so the prefix list is shared by every binding; empty and duplicate prefixes are
		/// not added.
		/// </summary>
		[XmlIgnore]
		private static List<string> _tagPrefixesAllowed = new List<string>();
		[XmlIgnore]
		public string FileName { get; set; }

		public TagBinding()
		{
			// With this default, quiet writes skip values that CommonUtil.AreClose judges close to
			// the current one.
			NotifyOnlyByChanged = true;
		}

		public void OnValueReadedReInvoke()
		{
			OnValueReaded();
		}

		private void OnValueReaded()
		{
			// Before any value has been stored the ticks are null, so the event carries the
			// current time instead.
			ValueReaded?.Invoke(this, new ValueReadedEventArgs(Source, _value, _ticks ?? DateTime.Now.Ticks));
		}

		private void OnFailedReaded()
		{
			FailedReaded?.Invoke(this, new FailedReadedEventArgs(Source, DateTime.Now.Ticks));
		}

		public static void AddSourcePrefixAllowed(string sourcePrefixAllowed)
		{
			if (!string.IsNullOrEmpty(sourcePrefixAllowed) &&
				!_tagPrefixesAllowed.Contains(sourcePrefixAllowed))
			{
				_tagPrefixesAllowed.Add(sourcePrefixAllowed);
			}
		}

		public TagBinding Copy()
		{
			var other = new TagBinding();
			CopyTo(other);

			return other;
		}

		/// <summary>
		/// Only Source, Limits and Scale are copied; the target's value, handlers, descriptor and
		/// file name are left as they are.
		/// </summary>
		public void CopyTo(TagBinding copyTo)
		{
			copyTo.Source = Source;
			copyTo.Limits = Limits?.Copy();
			copyTo.Scale = Scale?.Copy();
		}

		public void ResetValue()
		{
			lock (_lockObject)
			{
				// Resetting an already-null value does nothing; otherwise the next
				// ForceValueReadedInvoke reports the null value.
				if (_value != null)
				{
					_value = null;
					_ticks = null;
					_forceValueReadedInvokeEnabled = true;
				}
			}
		}

		public void SetValueWithoutEventValueReadedInvoke(IComparable value)
		{
			lock (_lockObject)
			{
				// Imitation mode ignores quiet writes, but the Value setter still changes the
				// value.
				if (IsImitationMode)
				{
					return;// In emulation mode can change value with new Value = .... or Simulation
				}
				// With NotifyOnlyByChanged false, every write is stored, timestamped and marked
				// pending, even when it repeats the current value.
				if (!NotifyOnlyByChanged || !CommonUtil.AreClose(_value, value))
				{
					_value = value;
					_ticks = DateTime.Now.Ticks;
					_forceValueReadedInvokeEnabled = true;
				}
			}
		}

		public void ForceValueReadedInvoke()
		{
			lock (_lockObject)
			{
				// Failure is checked first, so the pending flag stays set and its event fires
				// after the descriptor stops failing.
				if (IsFailed)
				{
					OnFailedReaded();
					return;
				}

				if (_forceValueReadedInvokeEnabled)
				{
					OnValueReaded();
					_forceValueReadedInvokeEnabled = false;
				}
			}
		}

		public void Save()
		{
			if (!string.IsNullOrEmpty(FileName))
			{
				SerializeHelperXML.Serialize(this, typeof(TagBinding), FileName);
			}
		}

		public string GetPointId()
		{
			return GetSubstringFromEndOfBinding(1);
		}

		public string GetParameter()
		{
			return GetSubstringFromEndOfBinding(0);
		}

		/// <summary>
		/// Counts dot-separated segments from the end. For "A.B.C", position 1 gives "B" and
		/// position 0 gives "C". For "ABC", position 1 gives an empty string.
		/// </summary>
		private string GetSubstringFromEndOfBinding(int positionFromEndOfBinding)
		{
			if (!IsNotSet)
			{
				var parts = Source.Split('.');
				if (parts.Length > positionFromEndOfBinding)
				{
					return parts[parts.Length - 1 - positionFromEndOfBinding];
				}
			}
			return string.Empty;
		}

		public static double ToDouble(IComparable value)
		{
			if (value is string valueAsString)
			{
				if (double.TryParse(valueAsString, out double result))
				{
					return result;
				}
				return 0;
			}

			return Convert.ToDouble(value);
		}

		/// <summary>
		/// A string such as "2.5" fails int.TryParse and gives 0, while a double 2.5 goes through
		/// Convert.ToInt32 and rounds to even, giving 2.
		/// </summary>
		public static int ToInt(IComparable value)
		{
			if (value is string valueAsString)
			{
				if (int.TryParse(valueAsString, out int result))
				{
					return result;
				}
				return 0;
			}

			return Convert.ToInt32(value);
		}
	}
}
