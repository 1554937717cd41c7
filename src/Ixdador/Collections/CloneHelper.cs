using System;
using System.Collections;

namespace Ixdador.Collections
{
    /// <summary>
    /// Предоставляет работу с коллекциями, включенными в состав платформы .NET, для нужд клиент-серверного решения.
    /// </summary>
    public static class CloneHelper
    {
        /// <summary>
        /// Создает клон объекта-коллекции.
        /// </summary>
        /// <param name="source">Объект-коллекция.</param>
        /// <returns>Полная копия объекта <paramref name="source"/>.</returns>
        public static object Clone(object source)
        {
            // null и DBNull не клонируются

            if (source == null || source == DBNull.Value)
            {
                // DBNull.Value is a singleton and null has nothing to copy, so both are returned
                // as they are.
                return source;
            }

            // списки клонируются поэлементно через новый экземпляр того же типа

            IList sourceList = source as IList;

            if (sourceList != null)
            {
                IList clone = null;

                try
                {
                    // Needs a public parameterless constructor. Arrays implement IList but have
                    // none, so they fail here and fall through to ICloneable.
                    clone = Activator.CreateInstance(source.GetType()) as IList;
                }
                catch
                {
                    // экземпляр типа создать невозможно
                }

                if (clone != null)
                {
                    for (int n = 0; n < sourceList.Count; n++)
                    {
                        // Elements are cloned recursively. An element that cannot be cloned is
                        // shared with the source.
                        clone.Add(CloneHelper.Clone(sourceList[n]));
                    }

                    return clone;
                }
            }

            // словари клонируются поэлементно через новый экземпляр того же типа

            IDictionary sourceTable = source as IDictionary;

            if (sourceTable != null)
            {
                IDictionary clone = null;

                try
                {
                    // The clone is built with the type's default constructor, so a custom key
                    // comparer of the source is not carried over.
                    clone = Activator.CreateInstance(source.GetType()) as IDictionary;
                }
                catch
                {
                    // экземпляр типа создать невозможно
                }

                if (clone != null)
                {
                    IDictionaryEnumerator sourceEnum = sourceTable.GetEnumerator();
                    sourceEnum.Reset();

                    while (sourceEnum.MoveNext())
                    {
                        // Keys are cloned as well as values.
                        clone.Add(CloneHelper.Clone(sourceEnum.Key), CloneHelper.Clone(sourceEnum.Value));
                    }

                    return clone;
                }
            }

            // если объект реализует интерфейс ICloneable, то используется его метод Clone

            ICloneable cloneable = source as ICloneable;

            if (cloneable != null)
            {
                // How deep this copy goes depends on the type's own Clone.
                return cloneable.Clone();
            }

            // если клонировать объект невозможно, возвращается исходный объект

            return source;
        }
    }
}
