using System;

namespace Ixdador.Settings
{
	/// <summary>
	/// Ячейка настроек со значением типа <typeparamref name="T"/>.
	/// </summary>
	public class SettingsCell<T> : ISettingsCell
	{
		private T rawValue;
		private SettingsCellState state;
		private string error;

		/// <summary>
		/// The validators attached to this cell by their constructors, run by Validate in attach
		/// order.
		/// </summary>
		internal Action Validators;

		public T RawValue {
			get {
				return rawValue;
			}
			set {
				rawValue = value;
				if( RawValueChanged != null ) {
					RawValueChanged( this, EventArgs.Empty );
				}
			}
		}

		public SettingsCellState State {
			get {
				return state;
			}
		}

		public string Error {
			get {
				return error;
			}
		}

		public void SetInvalid( string error )
		{
			this.state = SettingsCellState.Invalid;
			this.error = error;
		}

		public void Validate()
		{
			state = SettingsCellState.Valid;
			error = null;
			if( Validators != null ) {
				Validators();
			}
		}

		public event EventHandler RawValueChanged;
	}
}
