using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Исключение, сообщающее пользователю об ошибке в данных.
    /// </summary>
    [Serializable]
    public class FaultException : Exception
    {
        /// <summary>
        /// Создает исключение с сообщением <paramref name="message"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public FaultException(string message)
            : base(message)
        {
        }
    }
}
