using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Настройки команды оболочки.
    /// </summary>
    [Serializable]
    public class ShellVerbSettings
    {
        /// <summary>
        /// Команда оболочки (например, "open" или "print").
        /// </summary>
        public string Verb { get; set; }
    }
}
