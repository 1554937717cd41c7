namespace Ixdador.Interfaces
{
    /// <summary>
    /// Режимы множественности значений атрибута.
    /// </summary>
    public enum MultiValueModes
    {
        mvmSingleValue,
        mvmMultipleValues,
        mvmMultipleLangs
    }
}
