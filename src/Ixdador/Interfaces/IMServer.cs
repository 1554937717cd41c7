namespace Ixdador.Interfaces
{
    /// <summary>
    /// Сервер приложений Ixdador, публикуемый через .NET Remoting.
    /// </summary>
    public interface IMServer
    {
        /// <summary>
        /// Новая, еще не открытая сессия пользователя; каждое обращение создает новую сессию.
        /// </summary>
        IUserSession Session { get; }
    }
}
