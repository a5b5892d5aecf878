/*
 * Wraps a TextDiscreteState model for binding. Each property reads and writes the wrapped model
 * directly and raises a change notification after a write, so the view model keeps no separate
 * copy of IsEnabled, Text or Code.
 */
using DataAccess.CommonBinding;
using Shared.MvvmHelpers;
using System;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Model;
using Trainer.Model.ViewModel;

namespace Trainer.Faceplates.Base.ViewModel
{
    public sealed class TextDiscreteStateViewModel : ViewModelBase
    {
        #region Fields

        private readonly TextDiscreteState _textDiscreteState;

        #endregion

        #region Properties

        public bool IsEnabled
        {
            get { return _textDiscreteState.IsEnabled; }
            set { _textDiscreteState.IsEnabled = value; OnPropertyChanged("IsEnabled"); }
        }
        public string Text
        {
            get { return _textDiscreteState.Text; }
            set { _textDiscreteState.Text = value; OnPropertyChanged("Text"); }
        }
        public int Code
        {
            get { return _textDiscreteState.Code; }
            set { _textDiscreteState.Code = value; OnPropertyChanged("Code"); }
        }

        #endregion

        #region Constructors

        public TextDiscreteStateViewModel(TextDiscreteState textDiscreteState)
        {
            // A null model is rejected here, so the property accessors can dereference it without
            // checks.
            _textDiscreteState = textDiscreteState ?? throw new ArgumentNullException("TextDiscreteStateViewModel argument textDiscreteState is null.");
        }

        #endregion

        public TextDiscreteStateViewModel Copy()
        {
            // Builds a new wrapper around the result of the model's own Copy method rather than
            // sharing this instance's model.
            return new TextDiscreteStateViewModel(_textDiscreteState.Copy());
        }

        #region override Object

        public override string ToString()
        {
            // Lets controls that display the object without a template show its Text.
            return Text;
        }

        #endregion
    }
}
