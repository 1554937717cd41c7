using System;

namespace Ixdador.Tools
{
    /// <summary>
    /// Класс, инкапсулирующий краткую информацию об интеграторе.
    /// </summary>
    [Serializable]
    public sealed class IntegratorObject
    {
        /// <summary>
        /// These fields are set only in the constructor and never change afterwards.
        /// </summary>
        private Guid id;
        private string displayName;

        /// <summary>
        /// Создает новый экземпляр класса.
        /// </summary>
        /// <param name="id">Идентификатор интегратора.</param>
        /// <param name="displayName">Отображаемое имя интегратора.</param>
        public IntegratorObject(Guid id, string displayName)
        {
            // Guid.Empty is rejected, so every integrator has a real id.
            if (id == Guid.Empty)
            {
                throw new ArgumentException();
            }

            // The name must be non-empty; ToString relies on this.
            if (string.IsNullOrEmpty(displayName))
            {
                throw new ArgumentException();
            }

            this.id = id;
            this.displayName = displayName;
        }

        /// <summary>
        /// Идентификатор интегратора.
        /// </summary>
        public Guid Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Отображаемое имя интегратора.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return displayName;
            }
        }

        /// <summary>
        /// Строковое представление интегратора.
        /// </summary>
        /// <returns>Равно отображаемому имени интегратора.</returns>
        public override string ToString()
        {
            // Never null or empty, because the constructor enforces it.
            return displayName;
        }
    }
}
