using System;

namespace Ixdador.Tools
{
    /// <summary>
    /// Описывает результат выполнения одного интегратора.
    /// </summary>
    [Serializable]
    public sealed class LookupResult
    {
        /// <summary>
        /// Every field is readonly and set only in the constructor, so a result never changes after
        /// creation.
        /// </summary>
        private readonly IntegratorObject integrator;
        private readonly bool success;
        private readonly string xmlData;

        /// <summary>
        /// Создает новый экземпляр класса.
        /// </summary>
        /// <param name="integrator">Краткая информация об интеграторе.</param>
        /// <param name="success">
        /// True - интегратор выполнился успешно; False - при выполнении интегратора возникли ошибки.
        /// </param>
        /// <param name="xmlData">Данные в формате XML.</param>
        public LookupResult(IntegratorObject integrator, bool success, string xmlData)
        {
            // The integrator is mandatory; the exception carries no parameter name.
            if (integrator == null)
            {
                throw new ArgumentNullException();
            }

            // XML data is required even when success is false, so a failed run must still supply a
            // non-empty payload.
            if (string.IsNullOrEmpty(xmlData))
            {
                throw new ArgumentException();
            }

            this.integrator = integrator;
            this.success = success;
            this.xmlData = xmlData;
        }

        /// <summary>
        /// Краткая информация об интеграторе.
        /// </summary>
        public IntegratorObject Integrator
        {
            get { return integrator; }
        }

        /// <summary>
        /// True - интегратор выполнился успешно; False - при выполнении интегратора возникли ошибки.
        /// </summary>
        public bool Success
        {
            get { return success; }
        }

        /// <summary>
        /// Данные в формате XML.
        /// </summary>
        public string XmlData
        {
            get { return xmlData; }
        }
    }
}
