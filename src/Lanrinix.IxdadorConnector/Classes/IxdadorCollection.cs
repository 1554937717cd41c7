/*
 * Presents all objects of one type as a forward-only cursor backed by a lazily fetched DataTable.
 * The session's object collection is obtained on first use of InternalCollection. Its rows are
 * selected without conditions on first use of DataTable, and Count, Eof and the object cache all
 * depend on that table. Objects are built per row index only when requested. Callers move with
 * SetFirst and Next and read Current.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;

using Lanrinix.IxdadorConnector.Interfaces;
using Ixdador.Kernel.Search;
using Ixdador.Interfaces;

namespace Lanrinix.IxdadorConnector.Classes
{
  [ComVisible(false)]
  class IxdadorCollection : IIxdadorCollection
  {
    private IxdadorSession mSession;
    private IObjectMetaInfo mMetaInfo;
    private IDBObjectCollection mCollection;
    private DataTable mDataTable;
    private List<IIxdadorObject> mCache;
    private Int32 mPosition;

    public IxdadorCollection(IxdadorSession aSession, Guid aTypeGuid)
    {
      Init(aSession, aSession.GetObjectMetaInfo(aTypeGuid));
    }

    public IxdadorCollection(IxdadorSession aSession, IObjectMetaInfo aMetaInfo)
    {
      Init(aSession, aMetaInfo);
    }

    protected void Init(IxdadorSession aSession, IObjectMetaInfo aMetaInfo)
    {
      mSession = aSession;
      mMetaInfo = aMetaInfo;
    }

    protected List<IIxdadorObject> Cache
    {
      get
      {
        // On first use the cache holds one null slot per row, so any valid row index can be
        // assigned directly. It is sized once, matching the DataTable that is also fetched only
        // once.
        if (mCache == null)
        {
          mCache = new List<IIxdadorObject>();
          for (Int32 i = 0; i < this.Count; i++)
            mCache.Add(null);
        }
        return mCache;
      }
    }

    protected DBRecordSetParams ParamSet
    {
      get
      {
        // An empty condition array applies no filter, so every object of the type is selected. A
        // new params object is built on each read.
        return new DBRecordSetParams(new ConditionStructure[0]) { Columns = null };
      }
    }

    #region IIxdadorCollection Members

    public IDBObjectCollection InternalCollection
    {
      get
      {
        if (mCollection == null)
          mCollection = Session.UserSession.GetObjectCollection(MetaInfo.TypeGuid);

        return mCollection;
      }
    }

    public DataTable DataTable
    {
      get
      {
        if (mDataTable == null)
          mDataTable = ((IDBRecords)this.InternalCollection).Select(this.ParamSet);

        return mDataTable;
      }
    }

    public IIxdadorObject GetObjectByIndex(Int32 anIndex)
    {
      // Repeated calls for one index return the same IxdadorObject. An index outside 0..Count-1
      // throws from the list indexer.
      if (Cache[anIndex] == null)
        Cache[anIndex] = new IxdadorObject(this, anIndex);

      return Cache[anIndex];
    }

    public IIxdadorObject Current
    {
      get
      {
        if (!this.Eof)
          return GetObjectByIndex(this.Position);

        return null;
      }
    }

    public bool Next()
    {
      // Returns true when the cursor has reached the end, not when it moved. With 3 rows at
      // position 2, Next moves to 3 and returns true. At the end it leaves the position unchanged.
      if (!this.Eof)
        this.PositionInternal++;
      
      return this.Eof;
    }

    public bool Eof
    {
      get
      {
        // An empty table gives Eof true at position 0, so Current returns null immediately.
        return this.PositionInternal >= this.Count;
      }
    }

    public void SetFirst()
    {
      this.PositionInternal = 0;
    }
    
    protected Int32 PositionInternal
    {
      get
      {
        return mPosition;
      }
      set
      {
        mPosition = value;
      }
    }

    public Int32 Position
    {
      get
      {
        return this.PositionInternal;
      }
    }

    public Int32 Count
    {
      get
      {
        return this.DataTable.Rows.Count;
      }
    }

    public IxdadorSession Session
    {
      get
      {
        return mSession;
      }
    }

    public IObjectMetaInfo MetaInfo
    {
      get
      {
        return mMetaInfo;
      }
    }

    #endregion
  }

}
