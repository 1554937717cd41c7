namespace Ixdador.Settings
{
	/// <summary>
	/// Базовый класс валидатора значения одной ячейки настроек.
	/// </summary>
	public abstract class SingleCellValidator<T>
	{
		protected readonly SettingsCell<T> cell;

		/// <summary>
		/// Attaches the validator to <paramref name="cell"/>, so that the cell's Validate runs it.
		/// </summary>
		protected SingleCellValidator( SettingsCell<T> cell )
		{
			this.cell = cell;
			cell.Validators += OnValidateCell;
		}

		/// <summary>
		/// Checks cell.RawValue and calls cell.SetInvalid when it is wrong.
		/// </summary>
		protected abstract void OnValidateCell();
	}
}
