using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Параметры построения относительного пути.
    /// </summary>
    [Flags]
    public enum RelativePathOptions
    {
        /// <summary>
        /// Путь строится только внутри базового каталога; если построить его невозможно, возвращается null.
        /// </summary>
        None = 0,

        /// <summary>
        /// Если построить относительный путь невозможно, выбрасывается исключение.
        /// </summary>
        ThrowIfNotPossible = 1,

        /// <summary>
        /// Разрешены переходы в родительский каталог ("..").
        /// </summary>
        AllowEnterToParentDirectory = 2
    }
}
