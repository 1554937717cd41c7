using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Поблочное чтение хранимого файла.
    /// </summary>
    public interface IBlobReader
    {
        /// <summary>
        /// Открывает файл для чтения блоками по <paramref name="blockSize"/> байт (0 - весь файл одним блоком).
        /// </summary>
        BlobInformation OpenBlob(Int32 blockSize);

        /// <summary>
        /// Читает следующий блок; пустой массив, когда данные кончились.
        /// </summary>
        byte[] ReadDataBlock();

        /// <summary>
        /// Закрывает файл.
        /// </summary>
        void CloseBlob();
    }
}
