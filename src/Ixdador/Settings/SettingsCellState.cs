namespace Ixdador.Settings
{
	/// <summary>
	/// Состояние ячейки настроек после проверки.
	/// </summary>
	public enum SettingsCellState
	{
		Valid,
		Invalid
	}
}
