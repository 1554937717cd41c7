using System;
using System.Data;
using System.Linq;
using Ixdador.Interfaces;
using Lanrinix.IxdadorConnector.Classes;
using Lanrinix.IxdadorConnector.Interfaces;
using Xunit;

namespace Ixdador.Tests
{
    /// <summary>
    /// Membership in the Server collection makes xUnit hand in the shared fixture and keeps these
    /// tests from running in parallel with the other tests of that collection.
    /// </summary>
    [Collection("Server")]
    public class ConnectorTests
    {
        private readonly ServerFixture server;

        public ConnectorTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void SessionConnectsReportsItsLoginAndDisconnects()
        {
            var session = new IxdadorSession();
            // The last argument is a role id. Connect returns the server's session id, which the
            // stub numbers from 1 upwards, so a successful login gives a positive value.
            long id = session.Connect(server.Url, "ivanov", "secret", 2);

            Assert.True(id > 0);
            Assert.True(session.IsConnected());
            Assert.Equal(server.Url, session.ServerURL);
            Assert.Equal("ivanov", session.Login);
            Assert.Equal("secret", session.Password);
            Assert.Equal(2, session.RoleId);
            Assert.Equal("Администратор", session.RoleName);

            // After Disconnect, the URL and role name read as empty strings rather than null.
            session.Disconnect();
            Assert.False(session.IsConnected());
            Assert.Equal("", session.ServerURL);
            Assert.Equal("", session.RoleName);

            // Role 0 lets the server choose: the stub's Login takes the user's first role when
            // roleId is 0.
            session.Connect(server.Url, "petrov", "qwerty", 0);
            Assert.Equal("Технолог", session.RoleName);
            // Dispose leaves the session disconnected, just as Disconnect does.
            session.Dispose();
            Assert.False(session.IsConnected());
        }

        [Fact]
        public void FailedLoginGivesMinusOneAndQueriesGiveNull()
        {
            var session = new IxdadorSession();

            // The stub's Login returns -1 when no user matches both login and password. The
            // session then stays unconnected, with an empty login and role 0, and object queries
            // give null instead of throwing.
            Assert.Equal(-1, session.Connect(server.Url, "ivanov", "wrong", 0));
            Assert.False(session.IsConnected());
            Assert.Equal("", session.Login);
            Assert.Equal(0, session.RoleId);
            Assert.Null(session.GetObjectByGuid(ServerFixture.ShaftObject));
            Assert.Null(session.GetObjectsByTypeGuid(ServerFixture.DrawingType));
        }

        [Fact]
        public void TypeTreeKeepsDirectChildrenAndGridableAttributes()
        {
            var session = server.Connect();
            IObjectMetaInfo document = session.GetObjectMetaInfo(session.ObjectTypeGuidDocument);

            Assert.Equal("Документ", document.Name);
            Assert.Equal("Любой документ", document.Note);
            // The root type of the document tree has no parent.
            Assert.Null(document.Parent);
            Assert.NotEmpty(document.Icon);
            // Children are read by index, from 0 to SubItemsCount - 1, and their order is compared
            // with the expected names.
            var children = Enumerable.Range(0, document.SubItemsCount).Select(i => document.SubItems(i)).ToList();
            Assert.Equal(new[] { "Чертеж", "Спецификация", "Нормативный документ" }, children.Select(c => c.Name));
            Assert.True(children[2].IsAbstract);
            Assert.False(children[0].IsAbstract);
            Assert.True(children[0].Parent.SameAs(document));
            // This checks the static helper directly, not through the session.
            Assert.Contains(4, MetaDataHelper.GetObjectTypeChildrenID(1));
            // Looking a type up by Guid gives a node that SameAs treats as equal to the child
            // reached through the tree.
            Assert.True(session.GetObjectMetaInfo(ServerFixture.DrawingType).SameAs(children[0]));

            IObjectMetaInfo drawing = children[0];
            var attributes = Enumerable.Range(0, drawing.AttributesCount).Select(i => drawing.GetAttibute(i)).ToList();
            // Ten attributes of the drawing type are expected, in this fixed order of kinds.
            Assert.Equal(new[]
            {
                AttributeTypes.atString, AttributeTypes.atLong, AttributeTypes.atDouble, AttributeTypes.atDateTime,
                AttributeTypes.atString, AttributeTypes.atBoolean, AttributeTypes.atFile, AttributeTypes.atBlob,
                AttributeTypes.atBlob, AttributeTypes.atString
            }, attributes.Select(a => a.AttributeType).ToArray());
            Assert.Equal("Масса", attributes[2].Caption);
            Assert.Equal(ServerFixture.Attribute(3), attributes[2].AttributeGuid);
            // A lookup by Guid returns the very instance that the lookup by index returned.
            Assert.Same(attributes[2], drawing.GetAttibuteByGuid(ServerFixture.Attribute(3)));
            // This attribute Guid is not among the drawing type's attributes, so the lookup gives
            // null rather than throwing.
            Assert.Null(drawing.GetAttibuteByGuid(ServerFixture.Attribute(11)));
            Assert.True(attributes[9].IsMultipleValued);
            Assert.False(attributes[0].IsMultipleValued);
        }

        [Fact]
        public void UnknownGuidsAreNamedInTheError()
        {
            var session = server.Connect();
            var unknown = Guid.NewGuid();

            // ThrowsAny accepts any exception type; only the text of the message is checked for
            // the Guid.
            Assert.Contains(unknown.ToString(), Assert.ThrowsAny<Exception>(() => session.GetObjectMetaInfo(unknown)).Message);
            Assert.Contains(unknown.ToString(), Assert.ThrowsAny<Exception>(() => session.GetObjectByGuid(unknown)).Message);
        }

        [Fact]
        public void ObjectValuesAreReadByType()
        {
            var session = server.Connect();
            IIxdadorObject shaft = session.GetObjectByGuid(ServerFixture.ShaftObject);
            IObjectMetaInfo type = shaft.MetaInfo;
            // This helper reads an attribute's values by the fixture's attribute number, going
            // through the object's own type.
            Func<int, IIxdadorValues> values = id => type.GetAttibuteByGuid(ServerFixture.Attribute(id)).GetValues(shaft);

            Assert.Equal("Вал ВГ-01", shaft.Caption);
            Assert.Equal(ServerFixture.ShaftObject, shaft.Guid);
            Assert.Equal("Чертеж", type.Name);
            Assert.Equal("ВГ-01.000", shaft.GetAttributeValues(type.GetAttibute(0)).AsString(0));
            Assert.Equal(3, values(2).AsLong(0));
            Assert.Equal(12.75, values(3).AsDouble(0));
            Assert.Equal(new DateTime(2024, 3, 15), values(4).AsDateTime(0));
            Assert.True(values(6).AsBoolean(0));
            Assert.Equal(1, values(1).Count);

            IObjectMetaInfo document = session.GetObjectMetaInfo(session.ObjectTypeGuidDocument);
            // An attribute of the parent document type, read on a drawing object, gives null
            // instead of a value list.
            Assert.Null(document.GetAttibute(0).GetValues(shaft));
        }

        [Fact]
        public void EmptyAndMultipleValuesAreCounted()
        {
            var session = server.Connect();
            IIxdadorObject body = session.GetObjectByGuid(new Guid("0b1ec700-0000-4000-8000-000000000102"));
            IIxdadorValues sheets = body.MetaInfo.GetAttibuteByGuid(ServerFixture.Attribute(2)).GetValues(body);

            // The attribute holds no values, yet index 0 can still be read, and each As method
            // returns a sentinel: long.MinValue, NaN, an empty string or a null file.
            Assert.Equal(0, sheets.Count);
            Assert.True(sheets.AllIsNull());
            Assert.True(sheets.IsNull(0));
            Assert.Equal(long.MinValue, sheets.AsLong(0));
            Assert.True(double.IsNaN(sheets.AsDouble(0)));
            Assert.Equal("", sheets.AsString(0));
            Assert.Null(sheets.AsFile(0));

            IIxdadorObject specification = session.GetObjectByGuid(new Guid("0b1ec700-0000-4000-8000-000000000103"));
            IIxdadorValues keywords = specification.MetaInfo.GetAttibuteByGuid(ServerFixture.Attribute(10)).GetValues(specification);
            // A multi-valued attribute holds three values here; index 2 is the last of them.
            Assert.Equal(3, keywords.Count);
            Assert.False(keywords.AllIsNull());
            Assert.Equal("ГОСТ 2.106", keywords.AsString(2));
        }

        [Fact]
        public void CursorWalksTheObjectsOfAType()
        {
            var session = server.Connect();
            IIxdadorCollection drawings = session.GetObjectsByTypeGuid(ServerFixture.DrawingType);

            Assert.Equal(2, drawings.Count);
            drawings.SetFirst();
            Assert.Equal(0, drawings.Position);
            Assert.Equal("Вал ВГ-01", drawings.Current.Caption);
            // Next returns false while it lands on an object and true once it moves past the last
            // one, so it reports reaching Eof, not success.
            Assert.False(drawings.Next());
            Assert.Equal("Корпус КР-02", drawings.Current.Caption);
            // Indexed access returns the same instance as the cursor's Current.
            Assert.Same(drawings.Current, drawings.GetObjectByIndex(1));
            Assert.True(drawings.Next());
            Assert.True(drawings.Eof);
            Assert.Null(drawings.Current);
            // Calling Next at Eof keeps returning true and leaves Position at Count, which is 2.
            Assert.True(drawings.Next());
            Assert.Equal(2, drawings.Position);
            drawings.SetFirst();
            Assert.False(drawings.Eof);

            IObjectMetaInfo document = session.GetObjectMetaInfo(session.ObjectTypeGuidDocument);
            // An abstract type has no objects of its own: the collection is empty, at Eof from the
            // start, and its Current is null.
            IIxdadorCollection abstractType = session.GetObjectsByType(document.SubItems(2));
            Assert.Equal(0, abstractType.Count);
            Assert.True(abstractType.Eof);
            Assert.Null(abstractType.Current);
        }

        [Fact]
        public void PackedAndPlainFilesComeBackAsStored()
        {
            var session = server.Connect();
            IIxdadorObject shaft = session.GetObjectByGuid(ServerFixture.ShaftObject);
            IIxdadorFile packed = shaft.MetaInfo.GetAttibuteByGuid(ServerFixture.Attribute(7)).GetValues(shaft).AsFile(0);
            // The first row of the server's Files table is the shaft's stored file. Its content
            // and date are read straight from the fixture data so that they can be compared with
            // what the connector reports.
            DataRow packedRow = server.Data.Tables["Files"].Rows[0];
            byte[] packedContent = (byte[])packedRow["Content"];

            Assert.Equal("ВГ-01.txt", packed.FileName);
            Assert.Equal(packedContent.Length, packed.FileSize);
            Assert.Equal((DateTime)packedRow["ModifyDate"], packed.ModifyDate);
            Assert.Equal("Текст чертежа, хранится сжатым", packed.Note);
            Assert.Equal(1, packed.FileId);
            // The bytes must equal the stored Content column exactly, so the file size is the
            // stored length.
            Assert.Equal(packedContent, packed.AsBytes());

            IIxdadorObject note = session.GetObjectByGuid(new Guid("0b1ec700-0000-4000-8000-000000000104"));
            IIxdadorFile plain = note.MetaInfo.GetAttibuteByGuid(ServerFixture.Attribute(7)).GetValues(note).AsFile(0);
            Assert.Equal(2, plain.FileId);
            // The second file row is compared the same way, so both files come back as their
            // stored bytes.
            Assert.Equal((byte[])server.Data.Tables["Files"].Rows[1]["Content"], plain.AsBytes());
        }
    }
}
