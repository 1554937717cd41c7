using System.Threading;

namespace Ixdador.Settings
{
    /// <summary>
    /// Базовый класс для объекта, сохраняемого в постоянном хранилище.
    /// </summary>
    public abstract class PersistentSettingsObject : SettingsObject
    {
        /// <summary>
        /// 0 means idle; 1 means a save is queued or running.
        /// </summary>
        private int saveState;

        /// <summary>
        /// Выполняет загрузку данных объекта из хранилища.
        /// </summary>
        public abstract void Load();

        /// <summary>
        /// Выполняет сохранение данных объекта в хранилище.
        /// </summary>
        public abstract void Save();

        /// <summary>
        /// Поступает запрос на выполнение сохранения данных объекта.
        /// </summary>
        public void SaveInBackground()
        {
            // требуется предотвратить множественные вызовы ThreadPool.QueueUserWorkItem
            // для повторных запросов на сохранение; признак запланированного сохранения
            // устанавливается атомарно через Interlocked.

            int count = Interlocked.CompareExchange(ref saveState, 1, 0);

            // если сохранение еще не запланировано, то создаем "рабочего", который выполнит асинхронное сохранение
            if (count == 0)
            {
                // Only the caller that switched the state from 0 to 1 queues a worker; other calls
                // do nothing.
                ThreadPool.QueueUserWorkItem(SaveWorker);
            }
        }

        /// <summary>
        /// Выполняет фоновое сохранение объекта.
        /// </summary>
        private void SaveWorker(object state0)
        {
            // The state is reset in finally, so a failing Save does not block later requests.
            try
            {
                // The 2000 ms wait folds requests arriving in that window into one Save. Requests
                // made before the state is reset queue nothing new.
                Thread.Sleep(2000);

                this.Save();
            }
            catch
            {
                // ошибки фонового сохранения игнорируются
            }
            finally
            {
                // и, наконец, обнуляем состояние сохранения, чтобы позволить дальнейшее сохранение
                Interlocked.Exchange(ref saveState, 0);
            }
        }
    }
}
