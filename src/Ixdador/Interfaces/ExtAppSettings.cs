using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Настройки внешнего приложения.
    /// </summary>
    [Serializable]
    public class ExtAppSettings
    {
        /// <summary>
        /// Имя приложения.
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// Исполняемый файл приложения.
        /// </summary>
        public string Executable { get; set; }
    }
}
