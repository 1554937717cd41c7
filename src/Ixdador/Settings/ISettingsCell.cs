using System;

namespace Ixdador.Settings
{
	/// <summary>
	/// Ячейка объекта настроек: хранит значение и результат его проверки.
	/// </summary>
	public interface ISettingsCell
	{
		SettingsCellState State { get; }

		/// <summary>
		/// The message of the last failed check; null while the cell is valid.
		/// </summary>
		string Error { get; }

		/// <summary>
		/// Marks the cell valid, then runs the validators attached to it.
		/// </summary>
		void Validate();

		event EventHandler RawValueChanged;
	}
}
