namespace Ixdador.Interfaces
{
    /// <summary>
    /// Способы сжатия хранимых файлов.
    /// </summary>
    public enum ArcMethods
    {
        amNone,
        amZLIB
    }
}
