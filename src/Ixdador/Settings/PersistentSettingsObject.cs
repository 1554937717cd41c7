using System.Threading;

namespace Ixdador.Settings
{
    /// <summary>
    /// Базовый класс для объекта, сохраняемого в постоянном хранилище.
    /// </summary>
    public abstract class PersistentSettingsObject : SettingsObject
    {
        /// <summary>
        /// 0 means idle; 1 means a save is queued, or asked for again while one runs; 2 means a
        /// save is running.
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

            int previousState = Interlocked.Exchange(ref saveState, 1);

            // если сохранение еще не запланировано, то создаем "рабочего", который выполнит асинхронное сохранение
            if (previousState == 0)
            {
                // Only the caller that switched the state from 0 to 1 queues a worker; a call made
                // while Save runs leaves 1 behind, and the worker then queues itself again.
                ThreadPool.QueueUserWorkItem(SaveWorker);
            }
        }

        /// <summary>
        /// Выполняет фоновое сохранение объекта.
        /// </summary>
        private void SaveWorker(object state)
        {
            // The state is reset in finally, so a failing Save does not block later requests.
            try
            {
                // The 2000 ms wait folds requests arriving in that window into one Save. Requests
                // made while Save runs set the state back to 1.
                Thread.Sleep(2000);
                Interlocked.Exchange(ref saveState, 2);

                this.Save();
            }
            catch
            {
                // ошибки фонового сохранения игнорируются
            }
            finally
            {
                // и, наконец, обнуляем состояние сохранения, чтобы позволить дальнейшее сохранение;
                // a request made during Save gets a new worker, so its change is saved too.
                if (Interlocked.CompareExchange(ref saveState, 0, 2) != 2)
                {
                    ThreadPool.QueueUserWorkItem(SaveWorker);
                }
            }
        }
    }
}
