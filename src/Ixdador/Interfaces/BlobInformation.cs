using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Сведения о хранимом файле.
    /// </summary>
    [Serializable]
    public class BlobInformation
    {
        /// <summary>
        /// Имя файла.
        /// </summary>
        public String FileName { get; set; }

        /// <summary>
        /// Размер файла до сжатия.
        /// </summary>
        public Int64 RealFileSize { get; set; }

        /// <summary>
        /// Дата изменения файла.
        /// </summary>
        public DateTime ModifyDate { get; set; }

        /// <summary>
        /// Примечание.
        /// </summary>
        public String Note { get; set; }

        /// <summary>
        /// Идентификатор файла.
        /// </summary>
        public Int64 BlobID { get; set; }

        /// <summary>
        /// Способ сжатия, которым файл хранится и передается.
        /// </summary>
        public ArcMethods ArcMethod { get; set; }
    }
}
