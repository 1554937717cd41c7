using System.Resources;
using System.Reflection;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Класс работы с локализованными строками пользовательских сообщений.
    /// </summary>
    public class LocalizationConsts
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public LocalizationConsts() { }

        /// <summary>
        /// Менеджер ресурсов расширенных атрибутов.
        /// </summary>
        public static ResourceManager rmCustomAttributes = new ResourceManager("Ixdador.Interfaces.Resources.CustomAttributesResources", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Менеджер ресурсов сборки Ixdador.Interfaces.dll
        /// </summary>
        public static ResourceManager rm = new ResourceManager("Ixdador.Interfaces.Resources.InterfacesResources", Assembly.GetExecutingAssembly());

    }
}
