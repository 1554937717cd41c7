using System.IO;

namespace Ixdador.Settings
{
    /// <summary>
    /// Валидатор пути к каталогу в файловой системе.
    /// </summary>
    public sealed class DirectoryPathValidator : SingleCellValidator<string>
    {
        /// <summary>
        /// Создает новый валидатор значения ячейки <paramref name="cell"/>.
        /// </summary>
        /// <param name="cell">Ячейка, значение которой проверяется валидатором.</param>
        public DirectoryPathValidator(SettingsCell<string> cell)
            : base(cell)
        {
        }

        /// <inheritdoc />
        protected override void OnValidateCell()
        {
            // RawValue is checked as stored, without trimming, so a path surrounded by spaces is
            // tested as given.
            string path = cell.RawValue;

            if (string.IsNullOrEmpty(path))
            {
                cell.SetInvalid("Путь не задан.");
                return;
            }

            // A relative path is rejected here, before Directory.Exists would resolve it against
            // the process working directory.
            if (!Path.IsPathRooted(path))
            {
                cell.SetInvalid("Путь должен быть задан в абсолютной форме и начинаться с имени диска или сетевого ресурса.");
                return;
            }

            // This only reflects the disk at validation time; the folder can disappear later.
            if (!Directory.Exists(path))
            {
                cell.SetInvalid(string.Format("Путь '{0}' не найден на диске.", path));
            }
        }
    }
}
