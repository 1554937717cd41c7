using System;

namespace Ixdador.Kernel.Search
{
    /// <summary>
    /// Параметры выборки записей.
    /// </summary>
    [Serializable]
    public class DBRecordSetParams
    {
        private ConditionStructure[] mConditions;

        /// <summary>
        /// Создает параметры выборки с условиями <paramref name="conditions"/>.
        /// </summary>
        public DBRecordSetParams(ConditionStructure[] conditions)
        {
            mConditions = conditions;
        }

        /// <summary>
        /// Имена выбираемых столбцов; null - все столбцы.
        /// </summary>
        public String[] Columns { get; set; }
    }
}
