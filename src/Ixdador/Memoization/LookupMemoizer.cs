using System;
using System.Collections.Generic;

namespace Ixdador.Memoization
{
    /// <summary>
    /// Вспомогательный класс для повторного использования результатов выполнения тяжелых функций, чувствительных к состоянию внешних программных объектов.
    /// </summary>
    /// <typeparam name="TKey">Тип аргумента целевой функции.</typeparam>
    /// <typeparam name="TValue">Тип значения целевой функции.</typeparam>
    public class LookupMemoizer<TKey, TValue>
    {
        private readonly Func<TKey, TValue> function;
        private readonly IStateMonitor stateMonitor;
        private readonly Ixdador.Threading.ISyncRoot syncRoot;

        /// <summary>
        /// Null until the first Invoke stores the monitor's WriterSeqNum; it is only passed back to
        /// the monitor.
        /// </summary>
        private object seqNum;
        private Dictionary<TKey, TValue> valueTable;

        /// <summary>
        /// Создает новый экземпляр класса.
        /// </summary>
        /// <param name="function">Целевая функция.</param>
        /// <param name="stateMonitor">Монитор состояния внешнего по отношению к данному классу программного объекта.</param>
        /// <param name="syncRoot">Синхронизирующий объект.</param>
        public LookupMemoizer(Func<TKey, TValue> function, IStateMonitor stateMonitor, Ixdador.Threading.ISyncRoot syncRoot)
        {
            if (function == null)
            {
                throw new ArgumentNullException("function");
            }

            if (stateMonitor == null)
            {
                throw new ArgumentNullException("stateMonitor");
            }

            if (syncRoot == null)
            {
                throw new ArgumentNullException("syncRoot");
            }

            this.function = function;
            this.stateMonitor = stateMonitor;
            this.syncRoot = syncRoot;
            // Starting with no sequence number lets the first Invoke ask the monitor whether the
            // empty table is current.
            this.seqNum = null;
            this.valueTable = new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// Вызывает целевую функцию для указанного в <paramref name="key"/> аргумента.
        /// </summary>
        /// <param name="key">Аргумент целевой функции.</param>
        /// <returns>Значение целевой функции.</returns>
        public TValue Invoke(TKey key)
        {
            // The target function runs inside the lock, so calls are serialized and a slow
            // function blocks every other caller.
            syncRoot.Lock();

            try
            {
                // если состояние внешнего объекта было изменено, кэш очищается
                if (stateMonitor.AnyWritersSince(seqNum))
                {
                    // The sequence number is recorded when the table is cleared. Entries added
                    // from now on stay valid until the monitor reports a later write.
                    seqNum = stateMonitor.WriterSeqNum;
                    valueTable.Clear();
                }

                TValue cachedValue;

                // Uses the default equality comparer for TKey; a null reference key makes
                // Dictionary throw ArgumentNullException.
                if (!valueTable.TryGetValue(key, out cachedValue))
                {
                    // If the function throws, nothing is cached and the next call for that key
                    // retries.
                    cachedValue = function(key);
                    // Add cannot meet a duplicate, because the lookup and the insert run under the
                    // same lock.
                    valueTable.Add(key, cachedValue);
                }

                return cachedValue;
            }
            finally
            {
                syncRoot.Unlock();
            }
        }

        /// <summary>
        /// Создает повторно-используемый вызов функции <see cref="System.Func{TKey,TValue}"/>.
        /// </summary>
        /// <param name="function">Целевая функция <see cref="System.Func{TKey,TValue}"/>.</param>
        /// <param name="stateMonitor">Монитор состояния внешнего по отношению к данному методу программного объекта.</param>
        /// <param name="syncRoot">Синхронизирующий объект.</param>
        /// <returns>Ссылка на вызов <see cref="System.Func{TKey,TValue}"/>.</returns>
        public static Func<TKey, TValue> Wrap(Func<TKey, TValue> function, IStateMonitor stateMonitor, Ixdador.Threading.ISyncRoot syncRoot)
        {
            LookupMemoizer<TKey, TValue> instance = new LookupMemoizer<TKey, TValue>(function, stateMonitor, syncRoot);

            // The delegate holds the instance, so the cache lives as long as the returned delegate
            // is referenced.
            return instance.Invoke;
        }
    }
}
