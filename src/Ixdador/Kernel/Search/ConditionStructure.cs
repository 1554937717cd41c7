using System;

namespace Ixdador.Kernel.Search
{
    /// <summary>
    /// Условие отбора записей.
    /// </summary>
    [Serializable]
    public class ConditionStructure
    {
    }
}
