using System;

namespace Ixdador.Tools
{
    /// <summary>
    /// Описывает действие, которое может быть незамедлительно выполнено без отображения пользовательского интерфейса.
    /// </summary>
    [Serializable]
    public sealed class LaunchActionInfo
    {
        /// <summary>
        /// These fields are assigned only in the constructor, so an instance does not change after
        /// creation.
        /// </summary>
        private Guid actionId;
        private Guid handlerId;
        private string displayName;

        /// <summary>
        /// Создает новый экземпляр класса.
        /// </summary>
        /// <param name="actionId">Идентификатор действия.</param>
        /// <param name="handlerId">Идентификатор обработчика действия.</param>
        /// <param name="displayName">Отображаемое имя действия.</param>
        public LaunchActionInfo(Guid actionId, Guid handlerId, string displayName)
        {
            // Guid.Empty is rejected for both ids, so neither an action nor a handler is ever
            // identified by the empty Guid.
            if (actionId == Guid.Empty)
            {
                throw new ArgumentException();
            }

            if (handlerId == Guid.Empty)
            {
                throw new ArgumentException();
            }

            // Because the name must be non-empty, ToString never returns null or an empty string.
            if (string.IsNullOrEmpty(displayName))
            {
                throw new ArgumentException();
            }

            this.actionId = actionId;
            this.handlerId = handlerId;
            this.displayName = displayName;
        }

        /// <summary>
        /// Идентификатор действия.
        /// </summary>
        public Guid ActionId
        {
            get { return actionId; }
        }

        /// <summary>
        /// Идентификатор обработчика действия.
        /// </summary>
        public Guid HandlerId
        {
            get { return handlerId; }
        }

        /// <summary>
        /// Отображаемое имя действия.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
        }

        /// <summary>
        /// Получает строковое представление действия.
        /// </summary>
        /// <returns>Строковое представление действия, значением которого является отображаемое имя действия.</returns>
        public override string ToString()
        {
            // The display name doubles as the text shown for this action, for example in lists.
            return displayName;
        }
    }
}
