using System;
using System.IO;
using System.Text;
using System.Security;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixdador.Collections;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Вспомогательный класс для работы с путями файлов и каталогов.
    /// </summary>
    public static class PathUtils
    {
        /// <summary>
        /// Отображает путь <paramref name="path"/> в последовательность символов (буква диска с двоеточием, например C:),
        /// которое затем может быть использовано для доступа к каталогу.
        /// </summary>
        /// <param name="driveRoot">Букву диска, с которой ассоциирован путь <paramref name="path"/>.</param>
        /// <param name="path">Путь к каталогу.</param>
        /// <exception cref="ArgumentException">
        /// Параметр <paramref name="path"/> или <paramref name="driveRoot"/> определяет некорректный путь.
        /// </exception>
        /// <exception cref="DirectoryNotFoundException">
        /// Параметр <paramref name="path"/> определяет путь, который не существует.
        /// </exception>
        /// <exception cref="Win32Exception">
        /// Не удалось выполнить отображение пути <paramref name="path"/> в последовательность символов.
        /// </exception>
        /// <remarks>
        /// Назначение буквы диску, ассоциированную с путем <paramref name="path"/>, выполняется механизмом SUBST.
        /// Механизм SUBST содержит информацию о заменах путей только до конца текущего сеанса Windows.
        /// Отображенная буква диска может быть удалена с помощью вызова <see cref="UnmapDrive"/>.
        /// </remarks>
        public static void MapDrive(string driveRoot, string path)
        {
            // Checks run in order: empty, then relative, then missing folder, so each failure
            // reports the first rule broken.
            if (String.IsNullOrEmpty(path))
            {
                throw new ArgumentException();
            }

            if (!Path.IsPathRooted(path))
            {
                throw new ArgumentException();
            }

            if (!Directory.Exists(path))
            {
                throw new DirectoryNotFoundException("Невозможно отобразить путь в букву диска, так как указанный путь не существует.");
            }

            // Reduces the argument to the bare drive form, e.g. "D:\Work\x" becomes "D:".
            string drive = GetDosDrive(driveRoot);
            // Flags 0 means the target is taken as an ordinary DOS path, not a raw NT path.
            bool r = NativeMethods.DefineDosDevice(0, drive, path);

            if (!r)
            {
                // GetLastWin32Error is meaningful here only because the import is declared with
                // SetLastError = true.
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }


        /// <summary>
        /// Удаляет букву диска, назначенную ранее вызовом <see cref="MapDrive"/>.
        /// </summary>
        /// <param name="driveRoot">Буква диска.</param>
        /// <exception cref="ArgumentException">
        /// Параметр <paramref name="driveRoot"/> определяет некорректную букву диска.
        /// </exception>
        /// <exception cref="Win32Exception">
        /// Не удалось удалить букву диска.
        /// </exception>
        public static void UnmapDrive(string driveRoot)
        {
            string drive = GetDosDrive(driveRoot);
            // With a null target and no exact-match flag, the first definition listed for the
            // letter is removed.
            bool r = NativeMethods.DefineDosDevice(NativeMethods.flag_DDD_REMOVE_DEFINITION, drive, null);

            if (!r)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }


        /// <summary>
        /// Возвращает путь, отображенный в виде последовательности символов (буквы диска с двоеточием, например C:).
        /// </summary>
        /// <param name="driveRoot">
        /// Буква диска, которую имеет аргумент <paramref name="driveRoot"/> для вызовов <see cref="MapDrive"/>.
        /// </param>
        /// <returns>Отображенный путь или корень <paramref name="driveRoot"/>, если путь не отображен.</returns>
        /// <exception cref="ArgumentException">
        /// Параметр <paramref name="driveRoot"/> определяет некорректную букву диска.
        /// </exception>
        /// <exception cref="Win32Exception">
        /// Не удалось получить отображенный путь для указанного диска.
        /// </exception>
        public static string GetMappedDriveTarget(string driveRoot)
        {
            string drive = GetDosDrive(driveRoot);
            // 260 characters is the buffer limit; a longer target makes the call fail and a
            // Win32Exception is thrown.
            StringBuilder sb = new StringBuilder(260);
            int r = NativeMethods.QueryDosDevice(drive, sb, sb.Capacity);

            // Zero means failure, for example when the letter has no definition at all.
            if (r <= 0)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            // The result comes back in NT form; a UNC target "\??\UNC\srv\share" becomes
            // "\\srv\share". The replace is limited to the first 7 characters.
            sb.Replace("\\??\\UNC", "\\", 0, 7);
            // A local target "\??\C:\Data" becomes "C:\Data". A UNC result already starts with
            // "\\" at this point, so it is left alone.
            sb.Replace("\\??\\", String.Empty, 0, 4);

            string target = sb.ToString();

            // A real volume reports a device name such as "\Device\HarddiskVolume2", so the letter
            // is not a substitution and its own root, e.g. "C:\", is returned.
            if (target.StartsWith("\\Device\\"))
            {
                target = Path.GetPathRoot(driveRoot);
            }

            return target;
        }


        /// <summary>
        /// Turns any path into the "X:" form expected by DefineDosDevice and QueryDosDevice. Null,
        /// or a path with no root, throws ArgumentException.
        /// </summary>
        private static string GetDosDrive(string driveRoot)
        {
            if (driveRoot != null)
            {
                driveRoot = Path.GetPathRoot(driveRoot);

                // "C:\" becomes "C:"; the device name must not end with a separator.
                if (HasTerminalDirectorySeparator(driveRoot))
                {
                    driveRoot = driveRoot.Remove(driveRoot.Length - 1, 1);
                }
            }

            if (String.IsNullOrEmpty(driveRoot))
            {
                throw new ArgumentException();
            }

            return driveRoot;
        }


        #region IO system paths

        // Для сравнения строк путей используется System.StringComparer.CurrentCultureIgnoreCase
        private static readonly StringComparer pathComparer = StringComparer.CurrentCultureIgnoreCase;


        /// <summary>
        /// Флаг, указывающий, зависит ли правило сравнения строк пути файла в операционной системе от регистра символов.
        /// </summary>
        public static bool IgnoreCase
        {
            // Always true, matching the case-insensitive comparer used by every comparison in this
            // class.
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Создает правило сравнения строк пути файла в операционной системе.
        /// </summary>
        /// <returns>Правило сравнения строк.</returns>
        /// <remarks>
        /// Для ускорения вычислений используйте свойство <see cref="IgnoreCase"/> при создании коллекций.
        /// </remarks>
        public static StringComparer CreateComparer()
        {
            // Same comparison rule as pathComparer, under the culture current at the time of the
            // call.
            return StringComparer.CurrentCultureIgnoreCase;
        }


        /// <summary>
        /// Приводит путь <paramref name="path"/> к "каноническому" ключу, по которому выполняется сравнение и индексация
        /// объектов типа <see cref="String"/>.
        /// </summary>
        /// <param name="path">Путь к файлу или каталогу.</param>
        /// <returns>Ключ, по которому выполняется сравнение и индексация объектов типа <see cref="String"/>.</returns>
        public static string ConvertToKey(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // Lower-casing uses the current culture; "C:\Data" and "c:\DATA" both give "c:\data".
            // No other normalization is done.
            return path.ToLower();
        }


        /// <summary>
        /// Приводит путь <paramref name="path"/> к "каноническому" целочисленному значению,
        /// по которому выполняется сравнение и индексация объектов, представляющих хэш-таблицы.
        /// </summary>
        /// <param name="path">Путь к файлу или каталогу.</param>
        /// <returns>Числовое значение, по которому выполняется сравнение и индексация объектов.</returns>
        public static int ConvertToHash(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // lockTaken ensures Monitor.Exit runs only if Enter actually acquired the lock.
            bool lockTaken = false;
            int hash;

            // Обращение к объекту сравнения строк выполняется под монопольной блокировкой этого объекта

            try
            {
                // All comparer calls in this class lock the same shared instance, so they run one
                // at a time.
                Monitor.Enter(pathComparer, ref lockTaken);

                hash = pathComparer.GetHashCode(path);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(pathComparer);
            }

            return hash;
        }


        /// <summary>
        /// Определяет, равны ли два пути к файлам или каталогам.
        /// </summary>
        /// <param name="firstPath">Первый путь.</param>
        /// <param name="secondPath">Второй путь.</param>
        /// <returns>True, если пути указывают на один и тот же файл или каталог; в противном случае - false.</returns>
        /// <remarks>
        /// Используйте метод <see cref="ConvertToKey"/> для последовательного сравнения путей к файлам и каталогам,
        /// сравнение которых требуется выполнять множество раз.
        /// </remarks>
        public static bool IsSamePath(string firstPath, string secondPath)
        {
            bool result;

            bool lockTaken = false;

            try
            {
                Monitor.Enter(pathComparer, ref lockTaken);

                // Plain string comparison: "C:\a\" differs from "C:\a", and "C:/a" differs from
                // "C:\a". Two nulls compare equal.
                result = pathComparer.Compare(firstPath, secondPath) == 0;
            }
            finally
            {
                if (lockTaken) Monitor.Exit(pathComparer);
            }

            return result;
        }


        /// <summary>
        /// Определяет, размещается ли объект, указанный <paramref name="itemPath"/>,
        /// внутри родительского каталога <paramref name="locationPath"/>.
        /// </summary>
        /// <param name="itemPath">Полный путь к файлу или каталогу.</param>
        /// <param name="locationPath">
        /// Полный путь к каталогу, в котором потенциально может размещаться файл или каталог, указанный в <paramref name="itemPath"/>.
        /// </param>
        /// <returns>True, если объект, указанный в <paramref name="itemPath"/>, размещается в каталоге, указанном в <paramref name="locationPath"/>.</returns>
        /// <remarks>
        /// Метод всегда выполняется без учета регистра символов.
        /// </remarks>
        public static bool IsPlacedIn(string itemPath, string locationPath)
        {
            // A null or relative path throws InvalidOperationException here, not
            // ArgumentException.
            if (!Path.IsPathRooted(itemPath))
            {
                throw new InvalidOperationException();
            }

            if (!Path.IsPathRooted(locationPath))
            {
                throw new InvalidOperationException();
            }

            // GetFullPath resolves ".." and '/', so "C:\a\b\..\c" is compared as "C:\a\c".
            itemPath = Path.GetFullPath(itemPath);
            locationPath = Path.GetFullPath(locationPath);

            int lastPos = locationPath.Length - 1;

            // With the trailing separator removed, "C:\Data\" and "C:\Data" give the same prefix
            // length; the root "C:\" becomes "C:".
            if (locationPath[lastPos] == Path.DirectorySeparatorChar || locationPath[lastPos] == Path.AltDirectorySeparatorChar)
            {
                locationPath = locationPath.Remove(lastPos, 1);
            }

            if (itemPath.Length < locationPath.Length)
            {
                return false;
            }

            // Boundary check: "C:\Data2" is not inside "C:\Data" because the character after the
            // prefix is '2'. A path of equal length counts as placed in itself.
            if (itemPath.Length > locationPath.Length && itemPath[locationPath.Length] != Path.DirectorySeparatorChar)
            {
                return false;
            }

            return IsSamePath(itemPath.Substring(0, locationPath.Length), locationPath);
        }

        #endregion // IO system paths


        #region Logical paths

        private static readonly char[] separatorChars = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };


        /// <summary>
        /// Строит относительный путь к файлу или каталогу <paramref name="itemPath"/> от базового каталога <paramref name="baseDir"/>.
        /// </summary>
        /// <param name="itemPath">Путь к файлу или каталогу.</param>
        /// <param name="baseDir">Каталог, относительно которого строится вложенный путь <paramref name="itemPath"/>.</param>
        /// <param name="options">Параметры построения относительного пути <paramref name="itemPath"/>.</param>
        /// <returns>
        /// Относительный путь к файлу или каталогу <paramref name="itemPath"/>.
        /// Если построить относительный путь невозможно, возвращается null.
        /// </returns>
        public static string GetRelativePath(string itemPath, string baseDir, RelativePathOptions options)
        {
            if (itemPath == null)
            {
                throw new ArgumentNullException("itemPath");
            }
            else if (baseDir == null)
            {
                throw new ArgumentNullException("baseDir");
            }

            // Segment 0 of each list is the root: a drive such as "C:" or a share such as
            // "\\srv\share".
            List<string> itemPathParts = SplitPath(itemPath);
            List<string> baseDirParts = SplitPath(baseDir);

            // NOTE: пути к файлам и каталогам могут быть получены в формате UNC (например, "\\пк\" или "//пк/")
            // или UNI (например, "C:\" или "C:/" или "D:").
            // Относительный путь может быть построен только между двумя полными абсолютными путями (в формате UNC или UNI)

            if (Path.IsPathRooted(itemPathParts[0]) && Path.IsPathRooted(baseDirParts[0]))
            {
                lock (pathComparer)
                {
                    // Different drives or shares have no relative path between them.
                    if (pathComparer.Compare(itemPathParts[0], baseDirParts[0]) != 0)
                    {
                        if ((options & RelativePathOptions.ThrowIfNotPossible) != 0)
                        {
                            throw new InvalidOperationException();
                        }

                        return null;
                    }
                }
            }
            else
            {
                if ((options & RelativePathOptions.ThrowIfNotPossible) != 0)
                {
                    throw new InvalidOperationException();
                }

                return null;
            }


            // NOTE: Нет необходимости начинать сравнение сегментов путей с первого сегмента, так как PathUtils.SplitPath
            // определяет корень пути в нулевом сегменте пути (диск или сетевой каталог).
            // Корни путей itemPath[0] и baseDir[0] уже сравнены выше.

            int lastSegment = itemPathParts.Count - 1;
            // The last item segment is excluded from matching, so the file or folder name is
            // always emitted.
            int segmentNum = Math.Min(lastSegment, baseDirParts.Count);
            int overlap = segmentNum;

            lock (pathComparer)
            {
                for (int n = 1; n < segmentNum; n++)
                {
                    if (pathComparer.Compare(itemPathParts[n], baseDirParts[n]) != 0)
                    {
                        overlap = n;
                        break;
                    }
                }
            }

            // The item lies directly in baseDir. Item "C:\a\f.txt" with base "C:\a" gives overlap
            // 2 == lastSegment 2, and the result is "f.txt".
            if (overlap == lastSegment && overlap >= baseDirParts.Count)
            {
                return itemPathParts[lastSegment];
            }


            // The capacity is only a hint; it does not limit the result.
            StringBuilder result = new StringBuilder(itemPath.Length);

            // а) шаг первый - добавить требуемое количество переходов в родительский каталог

            int addRelation = baseDirParts.Count - overlap;

            if (addRelation > 0)
            {
                // Without AllowEnterToParentDirectory, any item outside baseDir yields null, or
                // throws when ThrowIfNotPossible is set.
                if ((options & RelativePathOptions.AllowEnterToParentDirectory) == 0)
                {
                    if ((options & RelativePathOptions.ThrowIfNotPossible) != 0)
                    {
                        throw new InvalidOperationException();
                    }

                    return null;
                }

                // Item "C:\a\b\Dir3\file.pas" with base "C:\a\x\y": overlap 2, so 4 - 2 = 2 "..\"
                // steps, and the result is "..\..\b\Dir3\file.pas".
                for (int n = 0; n < addRelation; n++)
                {
                    result.Append("..");
                    // Output always uses DirectorySeparatorChar, even when the input used '/'.
                    result.Append(Path.DirectorySeparatorChar);
                }
            }


            // б) шаг второй - добавить сегменты itemPath, которые не покрываются сегментами baseDir

            for (int n = overlap; n < lastSegment; n++)
            {
                result.Append(itemPathParts[n]);
                result.Append(Path.DirectorySeparatorChar);
            }

            result.Append(itemPathParts[lastSegment]);

            // В результате получается относительный путь, например, "..\..\Dir3\file.pas".

            return result.ToString();
        }


        /// <summary>
        /// Разделяет путь к файлу или каталогу на сегменты.
        /// </summary>
        /// <param name="path">Путь к файлу или каталогу.</param>
        /// <returns>Обособленные сегменты пути.</returns>
        public static List<string> SplitPath(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }


            List<string> parts = new List<string>(8);

            // Only one trailing separator is removed, so "C:\a\" and "C:\a" split the same.
            if (HasTerminalDirectorySeparator(path))
            {
                path = path.Remove(path.Length - 1, 1);
            }


            // NOTE: GetPathRoot может возвращать завершающий символ "\", который удаляется перед добавлением в результирующую коллекцию

            string pathRoot = Path.GetPathRoot(path);

            if (!String.IsNullOrEmpty(pathRoot))
            {
                // The length is taken before the root is trimmed, so the separator after the root
                // is also cut from the remainder. "C:\a\b" gives ["C:", "a", "b"].
                int charsDeleted = pathRoot.Length;

                if (HasTerminalDirectorySeparator(pathRoot))
                {
                    pathRoot = pathRoot.Remove(pathRoot.Length - 1, 1);
                }
                // A UNC root such as "\\srv\share" has no trailing separator, so the one after it
                // is counted here: "\\srv\share\a\b" gives ["\\srv\share", "a", "b"].
                else if (path.Length > charsDeleted && Array.IndexOf(separatorChars, path[charsDeleted]) >= 0)
                {
                    charsDeleted++;
                }

                parts.Add(pathRoot);
                path = path.Remove(0, charsDeleted);
            }

            if (path.Length > 0)
            {
                // StringSplitOptions.None keeps empty segments, so a doubled separator produces an
                // "" entry.
                parts.AddRange(path.Split(separatorChars, StringSplitOptions.None));
            }


            return parts;
        }


        private static bool HasTerminalDirectorySeparator(string path)
        {
            if (path.Length == 0)
            {
                return false;
            }

            // Both '\' and '/' count as a terminal separator.
            return Array.IndexOf(separatorChars, path[path.Length - 1]) >= 0;
        }

        #endregion // Logical paths


        private static class NativeMethods
        {
            // [http://msdn.microsoft.com/en-us/library/aa364014.aspx]

            public const int flag_DDD_EXACT_MATCH_ON_REMOVE = 0x00000004;

            public const int flag_DDD_NO_BROADCAST_SYSTEM = 0x00000008;

            public const int flag_DDD_RAW_TARGET_PATH = 0x00000001;     // Параметр lpTargetPath интерпретируется как путь NT.

            public const int flag_DDD_REMOVE_DEFINITION = 0x00000002;

            /// <summary>
            /// SetLastError = true is required for the Marshal.GetLastWin32Error calls after these
            /// imports.
            /// </summary>
            [DllImport("kernel32.dll", SetLastError = true)]
            // Определяет, переопределяет, или удаляет DOS обозначение устройства.
            public static extern bool DefineDosDevice(int flags, string lpDeviceName, string lpTargetPath);


            [DllImport("kernel32.dll", SetLastError = true)]
            // Получает имена существующих MS-DOS отображений устройств
            public static extern int QueryDosDevice(string lpDeviceName, StringBuilder lpTargetPath, int ucchMax);
        }
    }
}
