using System;

namespace Ixdador.Tools
{
    /// <summary>
    /// Класс, инкапсулирующий метаданные интегратора.
    /// </summary>
    [Serializable]
    public sealed class IntegratorDetails
    {
        /// <summary>
        /// The setter stores the value as given, without converting it or checking DateTime.Kind.
        /// </summary>
        private DateTime lastWriteTimeUtc;

        /// <summary>
        /// Дата последней модификации файла интегратора.
        /// </summary>
        public DateTime LastWriteTimeUtc
        {
            get
            {
                return lastWriteTimeUtc;
            }
            set
            {
                lastWriteTimeUtc = value;
            }
        }
    }
}
