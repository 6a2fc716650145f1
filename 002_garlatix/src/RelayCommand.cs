/*
 * Provides an ICommand built from delegates, plus a variant that carries a bindable checked state.
 * Enablement is re-evaluated through WPF's CommandManager rather than by raising the event
 * directly.
 */
namespace garlatix {
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Input;

	public class RelayCommand :
		ICommand {
		private readonly Action<object> _execute;
		private readonly Predicate<object> _canExecute;

		public RelayCommand( Action<object> execute )
			: this( execute, null ) {
		}

		/// <summary>
		/// A null action is rejected here, so Execute can call it without a check. A null predicate
		/// means the command is always enabled.
		/// </summary>
		public RelayCommand( Action<object> execute, Predicate<object> canExecute ) {
			if (execute == null) {
				throw new ArgumentNullException( "execute" );
			}
			this._execute = execute;
			this._canExecute = canExecute;
		}

		#region ICommand Members
		[DebuggerStepThrough]
		public bool CanExecute( object parameter ) {
			return ( this._canExecute == null || this._canExecute( parameter ) );
		}

		/// <summary>
		/// Handlers go straight onto CommandManager.RequerySuggested, so WPF decides when bindings
		/// re-query CanExecute.
		/// </summary>
		public event EventHandler CanExecuteChanged {
			add {
				CommandManager.RequerySuggested += value;
			}
			remove {
				CommandManager.RequerySuggested -= value;
			}
		}

		public void Execute( object parameter ) {
			this._execute( parameter );
		}
		#endregion
	}

	/// <summary>
	/// Adds IsChecked for toggle-style controls. The command logic itself is unchanged from
	/// RelayCommand.
	/// </summary>
	public class ToggleCommand : RelayCommand, INotifyPropertyChanged
	{
		private bool _isChecked;

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged( string propertyName )
		{
			if (PropertyChanged != null)
			{
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}

		public bool IsChecked
		{
			get { return _isChecked; }
			set
			{
				// The notification fires only on a real change, so setting the same value again
				// raises nothing.
				if (_isChecked != value)
				{
					_isChecked = value;
					OnPropertyChanged( @"IsChecked" );
				}
			}
		}

		public ToggleCommand( Action<object> execute )
			: base( execute )
		{
		}

		public ToggleCommand( Action<object> execute, Predicate<object> canExecute )
			: base( execute, canExecute )
		{
		}
	}
}
