namespace Ixdador.Interfaces
{
    /// <summary>
    /// Режимы версионности типа объекта.
    /// </summary>
    public enum ObjectVersionModes
    {
        /// <summary>
        /// Объекты типа создаются без версий.
        /// </summary>
        vmdNoVersions,

        /// <summary>
        /// Абстрактный тип: объектов этого типа не бывает.
        /// </summary>
        vmdAbstractObject
    }
}
