/*
 * Unit tests for platform helpers that need no server: deep cloning, path comparison and
 * splitting, memoized lookups that reset when a state monitor changes, settings objects with
 * validated directory cells and background saving, and the validators, codecs and serializable
 * records of the tools namespace. Each class checks one helper through its public calls. The tests
 * pin both normal results and the exceptions raised on null, empty or malformed arguments. The
 * memoization and settings tests count calls in fields or closures and assert on those counts
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Xml;
using Ixdador.Collections;
using Ixdador.Interfaces;
using Ixdador.Memoization;
using Ixdador.Settings;
using Ixdador.Threading;
using Ixdador.Tools;
using Xunit;

namespace Ixdador.Tests
{
    public class CloneHelperTests
    {
        [Fact]
        public void CloneCopiesNestedListsAndDictionariesDeeply()
        {
            var inner = new List<int> { 1, 2 };
            var table = new Hashtable { { "key", new ArrayList { "a" } } };
            var source = new ArrayList { inner, table, "text" };

            // The clone is changed at two depths: its nested list, and the list held inside its
            // Hashtable. The source must stay as it was at both depths.
            var clone = (ArrayList)CloneHelper.Clone(source);
            ((List<int>)clone[0]).Add(3);
            ((ArrayList)((Hashtable)clone[1])["key"]).Add("b");

            Assert.Equal(new[] { 1, 2 }, inner);
            Assert.Single((ArrayList)table["key"]);
            Assert.Equal(new[] { 1, 2, 3 }, (List<int>)clone[0]);
            // The string element comes through unchanged.
            Assert.Equal("text", clone[2]);
        }

        [Fact]
        public void CloneFallsBackToICloneableOrTheSourceItself()
        {
            var array = new[] { 1, 2 };
            // The array must come back as a new array with equal contents.
            var cloned = (int[])CloneHelper.Clone(array);
            var plain = new object();

            Assert.NotSame(array, cloned);
            Assert.Equal(array, cloned);
            // An object with no copy support, and DBNull.Value, come back as the same instance,
            // and null stays null.
            Assert.Same(plain, CloneHelper.Clone(plain));
            Assert.Same(DBNull.Value, CloneHelper.Clone(DBNull.Value));
            Assert.Null(CloneHelper.Clone(null));
        }
    }

    public class PathUtilsTests
    {
        [Fact]
        public void PathsCompareWithoutCase()
        {
            // Comparison ignores case here, so keys and hashes are built from lower-cased paths.
            Assert.True(PathUtils.IgnoreCase);
            Assert.Equal(0, PathUtils.CreateComparer().Compare("/Data/File", "/data/FILE"));
            Assert.Equal("/data/file", PathUtils.ConvertToKey("/Data/FILE"));
            Assert.Equal(PathUtils.ConvertToHash("/Data/File"), PathUtils.ConvertToHash("/data/FILE"));
            Assert.True(PathUtils.IsSamePath("/Data/File", "/data/FILE"));
            Assert.False(PathUtils.IsSamePath("/data/file", "/data/file2"));
            // A null path throws ArgumentNullException instead of giving an empty key.
            Assert.Throws<ArgumentNullException>(() => PathUtils.ConvertToKey(null));
        }

        [Fact]
        public void IsPlacedInStopsAtTheFolderBoundary()
        {
            // A trailing separator on the folder is accepted, and a path counts as placed in
            // itself.
            Assert.True(PathUtils.IsPlacedIn("/data/sub/file.txt", "/data/"));
            Assert.True(PathUtils.IsPlacedIn("/data", "/data"));
            // The path string of "/data2" begins with "/data", but it is still not inside it,
            // because the test requires a match up to a separator. A path shorter than the folder
            // is not inside either.
            Assert.False(PathUtils.IsPlacedIn("/data2/file.txt", "/data"));
            Assert.False(PathUtils.IsPlacedIn("/da", "/data"));
            // A relative path throws instead of answering false.
            Assert.Throws<InvalidOperationException>(() => PathUtils.IsPlacedIn("data/file.txt", "/data"));
        }

        [Fact]
        public void SplitPathGivesTheRootThenTheSegments()
        {
            // A trailing separator adds no empty segment. On Unix the root "/" is trimmed to an
            // empty string, which is expected as parts[0].
            var parts = PathUtils.SplitPath("/data/sub/file.txt/");
            Assert.Equal(new[] { "data", "sub", "file.txt" }, parts.GetRange(1, 3));
            Assert.Equal(Path.GetPathRoot("/data").TrimEnd('/'), parts[0]);
            // Two separators in a row give an empty segment between the names.
            Assert.Equal(new[] { "a", "", "b" }, PathUtils.SplitPath("a//b"));
        }

        [Fact]
        public void GetRelativePathRefusesPathsWithoutACommonRoot()
        {
            Assert.Throws<ArgumentNullException>(() => PathUtils.GetRelativePath(null, "/data", RelativePathOptions.None));
            Assert.Throws<ArgumentNullException>(() => PathUtils.GetRelativePath("/data", null, RelativePathOptions.None));
            // Relative paths with no common root give null with AllowEnterToParentDirectory, and
            // throw with ThrowIfNotPossible.
            Assert.Null(PathUtils.GetRelativePath("sub/file.txt", "base", RelativePathOptions.AllowEnterToParentDirectory));
            Assert.Throws<InvalidOperationException>(() =>
                PathUtils.GetRelativePath("sub/file.txt", "base", RelativePathOptions.ThrowIfNotPossible));
        }

        [Fact]
        public void DriveMappingChecksItsArgumentsFirst()
        {
            // An empty or relative target is refused as an argument error before the disk is
            // checked. A target that is absolute but missing gives DirectoryNotFoundException.
            Assert.Throws<ArgumentException>(() => PathUtils.MapDrive("X:", ""));
            Assert.Throws<ArgumentException>(() => PathUtils.MapDrive("X:", "relative/dir"));
            Assert.Throws<DirectoryNotFoundException>(() => PathUtils.MapDrive("X:", "/no/such/folder/here"));
            Assert.Throws<ArgumentException>(() => PathUtils.UnmapDrive(null));
            Assert.Throws<ArgumentException>(() => PathUtils.GetMappedDriveTarget(null));
        }
    }

    public class MemoizationTests
    {
        /// <summary>
        /// xUnit makes a new test class instance for each test, so this counter starts at 0 in
        /// every test.
        /// </summary>
        private int calls;

        private string Lookup(int key)
        {
            calls++;
            return "value" + key;
        }

        [Fact]
        public void InvokeCachesUntilTheMonitorSeesAWriter()
        {
            var monitor = new SimpleStateMonitor();
            var memoizer = new LookupMemoizer<int, string>(Lookup, monitor, new RefSyncRoot());

            Assert.Equal("value1", memoizer.Invoke(1));
            Assert.Equal("value1", memoizer.Invoke(1));
            // The second call with the same key is answered from the cache, so Lookup has run
            // once.
            Assert.Equal(1, calls);

            // A state change makes the memoizer call Lookup again on the next Invoke.
            monitor.UpdateState();
            Assert.Equal("value1", memoizer.Invoke(1));
            Assert.Equal(2, calls);
        }

        [Fact]
        public void MonitorWithoutStateClearsFromTheSecondUpdateOn()
        {
            // With false, the first UpdateState leaves the cache intact and the second one clears
            // it, giving call counts of 1 and then 2.
            var monitor = new SimpleStateMonitor(false);
            // Wrap returns the memoized lookup as a plain delegate.
            var lookup = LookupMemoizer<int, string>.Wrap(Lookup, monitor, new RefSyncRoot(new object()));

            lookup(1);
            monitor.UpdateState();
            lookup(1);
            Assert.Equal(1, calls);

            monitor.UpdateState();
            lookup(1);
            Assert.Equal(2, calls);
        }

        [Fact]
        public void ConstantMonitorNeverClearsAndFailuresAreNotCached()
        {
            bool fail = true;
            var lookup = LookupMemoizer<int, string>.Wrap(key =>
            {
                calls++;
                if (fail)
                    throw new InvalidOperationException();
                return "value" + key;
            }, ConstantStateMonitor.Value, new RefSyncRoot());

            Assert.Throws<InvalidOperationException>(() => lookup(1));
            fail = false;
            lookup(1);
            lookup(1);
            // One failing call plus one successful call: the exception was not cached, and the
            // second successful call was served from the cache.
            Assert.Equal(2, calls);
        }
    }

    public class SettingsTests
    {
        /// <summary>
        /// Registering both cells and their validators lets Validate and GetErrors cover both of
        /// them. Save counts with Interlocked because SaveInBackground calls it on another thread,
        /// and SaveMillis makes each save take that long.
        /// </summary>
        private class FolderSettings : PersistentSettingsObject
        {
            public readonly SettingsCell<string> Folder = new SettingsCell<string>();
            public readonly SettingsCell<string> Archive = new SettingsCell<string>();
            public int Saves;
            public int SaveMillis;

            public FolderSettings()
            {
                RegisterCells(Folder, Archive);
                RegisterValidators(new DirectoryPathValidator(Folder), new DirectoryPathValidator(Archive));
            }

            public override string HowToEditSettings() { return "test"; }
            public override void Load() { }
            public override void Save() { Interlocked.Increment(ref Saves); Thread.Sleep(SaveMillis); }
        }

        [Fact]
        public void DirectoryCellsAreValidatedThroughTheSettingsObject()
        {
            var settings = new FolderSettings();
            int changes = 0;
            settings.Changed += delegate { changes++; };

            settings.Folder.RawValue = "relative/dir";
            settings.Archive.RawValue = "";
            settings.Validate();

            // Two raw values were written and one Validate was run, and the test expects two
            // Changed events.
            Assert.Equal(2, changes);
            Assert.Equal(SettingsCellState.Invalid, settings.Folder.State);
            Assert.Equal("Путь должен быть задан в абсолютной форме и начинаться с имени диска или сетевого ресурса.", settings.GetFirstError());
            // GetErrors lists errors in registration order: the relative-path error of Folder,
            // then the empty-path error of Archive.
            Assert.Equal(new[] { settings.Folder.Error, "Путь не задан." }, settings.GetErrors());

            settings.Folder.RawValue = "/no/such/folder/here";
            // The temporary folder exists, so the Archive cell becomes valid.
            settings.Archive.RawValue = Path.GetTempPath();
            settings.Validate();

            Assert.Equal("Путь '/no/such/folder/here' не найден на диске.", settings.GetFirstError());
            Assert.Equal(SettingsCellState.Valid, settings.Archive.State);

            settings.Folder.RawValue = Path.GetTempPath();
            settings.Validate();
            Assert.Null(settings.GetFirstError());
            Assert.Empty(settings.GetErrors());
        }

        [Fact]
        public void SaveInBackgroundFoldsRequestsIntoOneSave()
        {
            var settings = new FolderSettings();

            // Three requests made in quick succession should end in one save. The 3.5 s sleeps
            // depend on timing, so the assertions depend on the machine not stalling.
            settings.SaveInBackground();
            settings.SaveInBackground();
            settings.SaveInBackground();
            Thread.Sleep(3500);
            Assert.Equal(1, settings.Saves);

            settings.SaveInBackground();
            Thread.Sleep(3500);
            Assert.Equal(2, settings.Saves);

            // Each save now takes 1.5 s. The next request comes 2.5 s after the previous one, and
            // the test expects it to get a save of its own, bringing the total to 4.
            settings.SaveMillis = 1500;
            settings.SaveInBackground();
            Thread.Sleep(2500);
            settings.SaveInBackground();
            Thread.Sleep(4500);
            Assert.Equal(4, settings.Saves);
        }
    }

    public class ToolsTests
    {
        [Fact]
        public void ExtAppSettingsNeedANameAndAnExecutable()
        {
            var settings = new ExtAppSettings { ApplicationName = "Редактор", Executable = "editor.exe" };
            // Valid settings pass without an exception.
            ExtAppSettingsValidator.Validate(settings);

            settings.Executable = "";
            Assert.Equal("Не задан исполняемый файл внешнего приложения.",
                Assert.Throws<FaultException>(() => ExtAppSettingsValidator.Validate(settings)).Message);
            // The executable is still empty here, yet the name error is reported, so the name is
            // checked before the executable.
            settings.ApplicationName = null;
            Assert.Equal("Не задано имя внешнего приложения.",
                Assert.Throws<FaultException>(() => ExtAppSettingsValidator.Validate(settings)).Message);
            // StartsWith is used because ArgumentNullException appends the parameter name to its
            // message.
            Assert.StartsWith("Не заданы настройки внешнего приложения.",
                Assert.Throws<ArgumentNullException>(() => ExtAppSettingsValidator.Validate(null)).Message);
        }

        [Fact]
        public void ShellVerbSettingsRoundTripThroughXml()
        {
            XmlDocument doc = ShellVerbSettingsCodec.Encode(new ShellVerbSettings { Verb = "print" });

            // Encode stores a display name built from the verb as an attribute of
            // /Config/LookupData.
            Assert.Equal("Команда оболочки \"print\"", doc.SelectSingleNode("/Config/LookupData/@displayName").Value);
            Assert.Equal("print", ShellVerbSettingsCodec.Decode(doc).Verb);
            // A verb that was never set decodes to an empty string, not null.
            Assert.Equal("", ShellVerbSettingsCodec.Decode(ShellVerbSettingsCodec.Encode(new ShellVerbSettings())).Verb);
            Assert.Throws<ArgumentNullException>(() => ShellVerbSettingsCodec.Encode(null));
            Assert.Throws<ArgumentNullException>(() => ShellVerbSettingsCodec.Decode(null));
        }

        [Fact]
        public void IntegratorRecordsAreValidatedAndSurviveSerialization()
        {
            var integrator = new IntegratorObject(Guid.NewGuid(), "Интегратор");
            var result = new LookupResult(integrator, false, "<data/>");
            var action = new LaunchActionInfo(Guid.NewGuid(), Guid.NewGuid(), "Открыть");
            var details = new IntegratorDetails { LastWriteTimeUtc = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc) };

            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            // All three records go through BinaryFormatter together, so each of them must be
            // serializable.
            formatter.Serialize(stream, new object[] { result, action, details });
            stream.Position = 0;
            var copies = (object[])formatter.Deserialize(stream);
            var copy = (LookupResult)copies[0];

            Assert.Equal(integrator.Id, copy.Integrator.Id);
            Assert.Equal("Интегратор", copy.Integrator.ToString());
            Assert.False(copy.Success);
            Assert.Equal("<data/>", copy.XmlData);
            Assert.Equal("Открыть", copies[1].ToString());
            Assert.Equal(details.LastWriteTimeUtc, ((IntegratorDetails)copies[2]).LastWriteTimeUtc);

            // The constructors refuse an empty Guid, an empty name, a null integrator, and an
            // empty XML string when success is true.
            Assert.Throws<ArgumentException>(() => new IntegratorObject(Guid.Empty, "Интегратор"));
            Assert.Throws<ArgumentException>(() => new IntegratorObject(Guid.NewGuid(), ""));
            Assert.Throws<ArgumentException>(() => new LaunchActionInfo(Guid.NewGuid(), Guid.Empty, "Открыть"));
            Assert.Throws<ArgumentNullException>(() => new LookupResult(null, true, "<data/>"));
            Assert.Throws<ArgumentException>(() => new LookupResult(integrator, true, ""));
        }
    }
}
