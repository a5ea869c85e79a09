/*
 * Turns an NGUI scroll view into a virtualized list: only uiSize item objects live under the grid,
 * and they are recycled as the content scrolls so they can show any of dataSize entries. Init
 * stores the data count, sizes the pool from the panel's clip region and cell size, tops up the
 * grid's children through createfunc and snapshots them into m_Viewlist. Bounds are derived from
 * the virtual line count rather than the real children, so drags and scrollbars span the whole
 * list, and GetHeadAxis turns the scroll offset into the number of cells scrolled past. Each
 * SetDragAmount and MoveRelative call ends in UpdateScrollView, which moves only the lines that
 * left the view to the other end and redraws them, mapping each slot to a data index through
 * sortInfo.sortList. HM_ScrollViewController wraps a view with a second sort list and its own draw
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent( typeof( UIPanel ) )]
[AddComponentMenu( "NGUI/Interaction/HM_ScrollView" )]
public class HM_ScrollView : UIScrollView
{
    /// <summary>
    /// Called with the grid and how many more item objects it needs for its child count to reach
    /// uiSize.
    /// </summary>
    public delegate void CreateUIFunc( HM_ScrollGrid grid, int create_cnt );
    /// <summary>
    /// Receives the slots to fill; each entry's dataIndex is already below dataSize and mapped
    /// through sortList.
    /// </summary>
    public delegate void DrawItemFunc( HM_ScrollGrid grid, poolingInfo[] drawInfo );

    /// <summary>
    /// Set in Awake only during play, so with several views it holds whichever awoke last.
    /// </summary>
    private static HM_ScrollView m_instance = null;

    /// <summary>
    /// Number of data entries; DrawData skips slots whose index reaches it. _Init and the Refresh
    /// overloads set it, and AddItem and RemoveItem step it by one before Refresh overwrites it.
    /// </summary>
    private int dataSize;
    public HM_ScrollGrid objgrid;
    public CreateUIFunc createfunc;
    public DrawItemFunc draw_func;
    /// <summary>
    /// Opaque object handed to each item's Draw when no draw_func is set; only the generic Init
    /// overloads assign it.
    /// </summary>
    private object dataReference;
    /// <summary>
    /// Pool snapshot in display order; _Process_Pooling keeps it in the same order as the grid's
    /// children.
    /// </summary>
    private List<poolingInfo> m_Viewlist = new List<poolingInfo>();
    /// <summary>
    /// Whole cells scrolled past on each axis, as computed by GetHeadAxis; UpdateScrollView
    /// compares against it to detect a head change.
    /// </summary>
    public Vector2 headAxis;
    /// <summary>
    /// Normalized scroll value per axis (0 to 1) stored by GetHeadAxis; _Refresh replays it to keep
    /// the position after a size change.
    /// </summary>
    private Vector2 scrollPos = new Vector2( 0f, 0f );
    /// <summary>
    /// Maps display position to data index; DrawData looks up every drawn slot through its
    /// sortList.
    /// </summary>
    public stSortInfo sortInfo = new stSortInfo();

    public static HM_ScrollView instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Items per line, stored as the grid's maxPerLine; reads 0 without a grid. SettingLine fills
    /// it from the clip region when it is not positive.
    /// </summary>
    public int line_Data_count
    {
        get
        {
            if ( objgrid != null )
                return objgrid.maxPerLine;
            return 0;
        }
        set { objgrid.maxPerLine = value; }
    }

    public int itemWidth
    {
        get
        {
            if ( objgrid != null )
                return (int)objgrid.cellWidth;
            return 0;
        }
    }

    public int itemHeight
    {
        get
        {
            if ( objgrid != null )
                return (int)objgrid.cellHeight;
            return 0;
        }
    }

    public HM_ScrollGrid Grid
    {
        get { return objgrid; }
    }

    /// <summary>
    /// Lines the pool covers: the lines that fit in the view plus one, set by SettingLine.
    /// </summary>
    public int screenMaxline { get; private set; }

    /// <summary>
    /// Pool size, screenMaxline times line_Data_count; Refresh re-runs Init whenever the grid's
    /// child count differs from it.
    /// </summary>
    public int uiSize { get; private set; }

    /// <summary>
    /// Lines needed for all data, rounded up by RefreshLine.
    /// </summary>
    public int line_count { get; private set; }

    public int headline { get; private set; }

    /// <summary>
    /// Swaps x and y for a Vertical grid arrangement so that y is the count of lines scrolled past
    /// and x the position within a line; DrawData and UpdateScrollView work in this space. Example:
    /// a Vertical grid with headAxis (3, 0) gives (0, 3).
    /// </summary>
    public Vector2 RelativeAxis( Vector2 axis )
    {
        Vector2 relative = new Vector2( axis.x, axis.y );
        if ( objgrid.arrangement == UIGrid.Arrangement.Vertical )
        {
            float tmp = relative.x;
            relative.x = relative.y;
            relative.y = tmp;
        }
        return relative;
    }

    public int DataSize
    {
        get { return dataSize; }
        // Routes through Refresh(int, ...), which builds the pool through Init if it does not
        // match the grid yet, and resets the scroll position.
        set
        {
            Refresh( value, true, null );
        }
    }

    public int szMaxOneLineItem
    {
        // Capped by the data count so a list shorter than one line gets bounds only as wide as its
        // items: 4 per line and 3 items gives 3.
        get { return Mathf.Min( line_Data_count, dataSize ); }
    }

    public override Bounds bounds
    {
        // Cached until mCalculatedBounds is cleared, which every data-size change does. With a
        // grid the box comes from line_count and cell size, so it covers every virtual line
        // although only the pooled children exist.
        get
        {
            if ( !mCalculatedBounds )
            {
                mCalculatedBounds = true;
                mTrans = transform;
                if ( objgrid != null )
                    mBounds = CalculateRelativeWidgetBounds( false );
                else
                    mBounds = NGUIMath.CalculateRelativeWidgetBounds( mTrans, mTrans );
            }
            return mBounds;
        }
    }

    public int newheadline
    {
        // Head along the movement axis; Vertical and Unrestricted movement both read y.
        get { return (int)( movement == Movement.Horizontal ? headAxis.x : headAxis.y ); }
    }

    public float newScrollPos
    {
        get { return movement == Movement.Horizontal ? scrollPos.x : scrollPos.y; }
    }

    public int drawingline
    {
        // All lines when the data is shorter than the pool, otherwise screenMaxline.
        get { return Mathf.Min( line_count, screenMaxline ); }
    }

    public int HeadLineX
    {
        get
        {
            // Reads 0 when movement is Vertical, so only a horizontally movable view reports a
            // column head.
            if ( movement != Movement.Vertical )
                return (int)headAxis.x;
            return 0;
        }
    }

    public int HeadLineY
    {
        get
        {
            if ( movement != Movement.Horizontal )
                return (int)headAxis.y;
            return 0;
        }
    }

    public List<int> sortList
    {
        get { return sortInfo.sortList; }
    }

    public object DataReference
    {
        get { return dataReference; }
    }

    void Awake()
    {
        // Runs only in play mode. Registers the callbacks with CreateItems as the default creator,
        // and builds the view only if dataSize is already positive; otherwise a later Init call is
        // needed.
        if ( !Application.isPlaying )
            return;

        m_instance = this;
        CreateUIFunc newcreatefunc = ( createfunc == null ) ? new CreateUIFunc( CreateItems ) : createfunc;
        RegisterValues( objgrid, newcreatefunc, draw_func );

        if ( dataSize <= 0 )
            return;

        _Init();
        ResetPosition();
    }

    public T GetItem<T>( int index ) where T : Component
    {
        // The index is a sibling position among the grid's children, not a data index; out of
        // range returns null.
        if ( index < 0 || index >= objgrid.transform.childCount )
            return null;

        Transform child = objgrid.GetChild( index );
        return child.GetComponent<T>();
    }

    public T[] GetItems<T>() where T : Component
    {
        if ( objgrid == null )
            return null;

        return objgrid.GetComponentsInChildren<T>();
    }

    void OnDestroy()
    {
        if ( !Application.isPlaying )
            return;
    }

    /// <summary>
    /// Stores the grid and callbacks without building anything; Init or Refresh must follow.
    /// </summary>
    public void RegisterValues( HM_ScrollGrid grid, CreateUIFunc _createUIFunc, DrawItemFunc _drawFunc )
    {
        objgrid = grid;
        createfunc = _createUIFunc;
        draw_func = _drawFunc;
    }

    /// <summary>
    /// Does nothing without a grid; keeps existing callbacks and only fills in CreateItems when no
    /// creator is set.
    /// </summary>
    public void Init( int itemcnt )
    {
        if ( objgrid == null )
            return;

        if ( createfunc == null )
            createfunc = new CreateUIFunc( CreateItems );

        _Init( itemcnt );
    }

    public void Init( int itemcnt, HM_ScrollGrid grid, CreateUIFunc _createUIFunc, DrawItemFunc _drawFunc )
    {
        objgrid = grid;
        createfunc = ( _createUIFunc == null ) ? new CreateUIFunc( CreateItems ) : _createUIFunc;
        draw_func = _drawFunc;
        _Init( itemcnt );
    }

    public void Init<T>( int itemcnt, T _dataReference )
    {
        if ( objgrid == null )
            return;

        dataReference = _dataReference;
        if ( createfunc == null )
            createfunc = new CreateUIFunc( CreateItems );

        _Init( itemcnt );
    }

    public void Init<T>( T _dataReference, int itemcnt, HM_ScrollGrid grid, CreateUIFunc _createUIFunc, DrawItemFunc _drawFunc )
    {
        dataReference = _dataReference;
        objgrid = grid;
        createfunc = ( _createUIFunc == null ) ? new CreateUIFunc( CreateItems ) : _createUIFunc;
        draw_func = _drawFunc;
        _Init( itemcnt );
    }

    /// <summary>
    /// Full rebuild for itemcnt entries: sizes the sort list, computes pool geometry, creates
    /// missing children, rebuilds m_Viewlist from the first uiSize children in sibling order,
    /// recomputes the head and draws every slot.
    /// </summary>
    public void _Init( int itemcnt )
    {
        sortInfo.InitializeContentList( itemcnt );
        dataSize = itemcnt;

        if ( mPanel == null )
            mPanel = GetComponent<UIPanel>();

        UpdateScrollbars();
        ResetPosition();
        // Must precede the child count check because it computes uiSize.
        SettingLine();

        Transform gridTrans = objgrid.transform;
        if ( createfunc != null )
        {
            // Only the shortfall is created: a pool of 24 with 20 existing children asks
            // createfunc for 4.
            if ( gridTrans.childCount < uiSize )
                createfunc( objgrid, uiSize - gridTrans.childCount );
        }
        else if ( gridTrans.childCount > uiSize )
        {
            int removeCount = gridTrans.childCount - uiSize;
            for ( int i = 1; i <= removeCount; ++i )
            {
                gridTrans.GetChild( gridTrans.childCount - i ).gameObject.SetActive( true );
                Object.Destroy( gridTrans.GetChild( gridTrans.childCount - i ).gameObject );
            }
        }

        m_Viewlist.Clear();
        // Needs at least uiSize children by now; GetChild fails for a missing one.
        for ( int i = 0; i < uiSize; ++i )
            m_Viewlist.Add( new poolingInfo( gridTrans.GetChild( i ).gameObject ) );

        _Init();
        DrawData( m_Viewlist );
    }

    /// <summary>
    /// Returns to the start, recomputes lines and head, then clears mCalculatedBounds so the
    /// RefreshLine calls measure bounds with the new line_count before the final ResetPosition.
    /// </summary>
    private void _Init()
    {
        if ( mPanel == null )
            mPanel = GetComponent<UIPanel>();

        UpdateScrollbars();
        ResetPosition();
        SettingLine();
        headAxis = GetHeadAxis();
        headline = newheadline;
        mCalculatedBounds = false;
        RefreshLine( true );
        RefreshLine( true );
        ResetPosition();
    }

    /// <summary>
    /// Used after a data-size change with a built pool: recomputes lines and head, replays
    /// scrollPos through RefreshForScroll to keep the normalized position, then redraws every slot
    /// since slots near the end may gain or lose data.
    /// </summary>
    private void _Refresh()
    {
        if ( mPanel == null )
            mPanel = GetComponent<UIPanel>();

        SettingLine();
        RefreshLine( false );
        headAxis = GetHeadAxis();
        headline = newheadline;
        RefreshLine( false );
        RefreshForScroll( scrollPos.x, scrollPos.y );
        DrawData( m_Viewlist );
    }

    public void SetGrid( HM_ScrollGrid _grid, int _dataSize )
    {
        // Only replaces the grid reference; no pool or geometry is rebuilt.
        objgrid = _grid;
    }

    /// <summary>
    /// Scrolls to a line index by converting it to a normalized drag amount, the index over the
    /// lines lying beyond the view. Example: vertical movement, clip height 500, item height 100
    /// and 20 lines give 5 visible and 15 scrollable lines, so y = 3 becomes 0.2. The component off
    /// the movement axis is passed through unchanged.
    /// </summary>
    public void RefreshForIndex( float x, float y )
    {
        mCalculatedBounds = false;
        float visibleLines = 0f;
        float scrollLines = 0f;
        float amount = 0f;

        if ( movement == Movement.Horizontal )
        {
            visibleLines = mPanel.baseClipRegion.z / itemWidth;
            scrollLines = line_count - visibleLines;
            amount = x / scrollLines;
            // Each call also runs UpdateScrollView through the SetDragAmount override.
            SetDragAmount( amount, y, false );
            SetDragAmount( amount, y, true );
        }
        else if ( movement == Movement.Vertical )
        {
            visibleLines = mPanel.baseClipRegion.w / itemHeight;
            scrollLines = line_count - visibleLines;
            amount = y / scrollLines;
            SetDragAmount( x, amount, false );
            SetDragAmount( x, amount, true );
        }
        else
        {
            visibleLines = mPanel.baseClipRegion.z / itemWidth;
            scrollLines = line_count - visibleLines;
            amount = x / scrollLines;
            SetDragAmount( amount, y, false );
            SetDragAmount( amount, y, true );
        }

        // The override has already moved the head, so this usually finds no change, and then every
        // slot in m_Viewlist is redrawn.
        if ( !UpdateScrollView() )
            DrawData( m_Viewlist );
    }

    /// <summary>
    /// Like RefreshForIndex but takes the normalized amount (0 to 1) directly, as stored in
    /// scrollPos.
    /// </summary>
    public void RefreshForScroll( float x, float y )
    {
        mCalculatedBounds = false;
        float amount = 0f;

        if ( movement == Movement.Horizontal )
        {
            amount = x;
            SetDragAmount( amount, y, false );
            SetDragAmount( amount, y, true );
        }
        else if ( movement == Movement.Vertical )
        {
            amount = y;
            SetDragAmount( x, amount, false );
            SetDragAmount( x, amount, true );
        }
        else
        {
            amount = x;
            SetDragAmount( amount, y, false );
            SetDragAmount( amount, y, true );
        }

        if ( !UpdateScrollView() )
            DrawData( m_Viewlist );
    }

    private void SettingLine()
    {
        // A positive maxPerLine on the grid is kept; otherwise items per line are the whole cells
        // fitting across the clip, e.g. a 400-wide clip with 100-wide cells gives 4 for vertical
        // movement.
        if ( line_Data_count <= 0 )
        {
            if ( movement == Movement.Horizontal )
                line_Data_count = Mathf.FloorToInt( mPanel.baseClipRegion.w / itemHeight );
            else if ( movement == Movement.Vertical )
                line_Data_count = Mathf.FloorToInt( mPanel.baseClipRegion.z / itemWidth );
            else
                line_Data_count = Mathf.FloorToInt( mPanel.baseClipRegion.z / itemWidth );
        }

        // Example: vertical movement, clip height 500, item height 100, 4 per line gives 20
        // visible items, screenMaxline 6 and uiSize 24; the extra line covers the one that becomes
        // partly visible between cell boundaries. Unrestricted movement counts 0 items, giving one
        // line.
        int screenMaxItem = GetScreenMaxItem();
        screenMaxline = screenMaxItem / line_Data_count + 1;
        uiSize = screenMaxline * line_Data_count;
    }

    private int GetScreenMaxItem()
    {
        int count = 0;
        // Visible lines are rounded up: a 450-high view with 100-high cells counts 5.
        if ( movement == Movement.Horizontal )
            count = Mathf.CeilToInt( mPanel.baseClipRegion.z / itemWidth ) * line_Data_count;
        else if ( movement == Movement.Vertical )
            count = Mathf.CeilToInt( mPanel.baseClipRegion.w / itemHeight ) * line_Data_count;
        return count;
    }

    /// <summary>
    /// Clears cached bounds and grows the line count, but Refresh then takes dataSize from
    /// sortList.Count, so the new entry shows only if the sort list already includes it.
    /// </summary>
    public void AddItem()
    {
        mCalculatedBounds = false;
        dataSize++;
        RefreshLine( true );
        Refresh( false, null );
    }

    public void RemoveItem()
    {
        if ( m_Viewlist == null )
            return;

        // Refuses while the pool holds one line or less or no data remains; as in AddItem, Refresh
        // finally takes the count from sortList.Count.
        if ( m_Viewlist.Count <= line_Data_count || dataSize <= 0 )
            return;

        mCalculatedBounds = false;
        dataSize = Mathf.Max( 0, dataSize - 1 );
        RefreshLine( true );
        Refresh( false, null );
    }

    /// <summary>
    /// Recomputes the head from the current bounds and, when it moved, recycles the items of the
    /// lines that left the view, redraws them and repositions the grid. Returns whether the head
    /// changed.
    /// </summary>
    public bool UpdateScrollView()
    {
        if ( m_Viewlist.Count <= 0 )
            return false;

        if ( objgrid == null )
            return false;

        Vector2 newAxis = GetHeadAxis();
        // Read before headAxis is overwritten below; both heads are compared in RelativeAxis
        // space.
        Vector2 oldAxis = RelativeAxis( headAxis );
        headAxis.x = newAxis.x;
        headAxis.y = newAxis.y;
        newAxis = RelativeAxis( newAxis );

        bool moved = false;
        if ( newAxis.x != oldAxis.x || newAxis.y != oldAxis.y )
        {
            Vector2 gapIndex = new Vector2();
            Vector2 drawItemNum = new Vector2();
            gapIndex.x = Mathf.Abs( newAxis.x - oldAxis.x );
            gapIndex.y = Mathf.Abs( newAxis.y - oldAxis.y );
            // Items to move, capped at the pool size: along y a gap of 2 lines at 4 per line moves
            // 8 items.
            drawItemNum.x = Mathf.Min( gapIndex.x * screenMaxline, (float)( screenMaxline * line_Data_count ) );
            drawItemNum.y = Mathf.Min( gapIndex.y * line_Data_count, (float)( screenMaxline * line_Data_count ) );
            ObjectPooling( oldAxis, newAxis, gapIndex, drawItemNum );
            headline = newheadline;
            objgrid.Reposition();
            moved = true;
        }
        return moved;
    }

    /// <summary>
    /// Handles the across-line component before the along-line one. A gap above 60 percent of
    /// screenMaxline skips recycling and redraws the whole pool, returning at once; with 6 lines, a
    /// jump of 4 redraws all while 3 moves items. Otherwise moved objects are collected once each
    /// by instance ID, in move order, and only they are drawn.
    /// </summary>
    private void ObjectPooling( Vector2 __oldAxis, Vector2 __newAxis, Vector2 __gapindex, Vector2 __drawItemNum )
    {
        Dictionary<int, poolingInfo> pool = new Dictionary<int, poolingInfo>();
        List<int> keystore = new List<int>();

        int newIndex = (int)__newAxis.x;
        int gap = (int)__gapindex.x;
        int moveCount = (int)__drawItemNum.x;

        if ( gap > screenMaxline * 0.6f )
        {
            DrawData( m_Viewlist );
            return;
        }

        if ( gap > 0 )
        {
            if ( newIndex > __oldAxis.x )
                _Process_Pooling( ref pool, ref keystore, 0, line_Data_count - 1, moveCount, gap, line_Data_count );
            else
                _Process_Pooling( ref pool, ref keystore, line_Data_count - 1, 0, moveCount, gap, line_Data_count );
        }

        newIndex = (int)__newAxis.y;
        gap = (int)__gapindex.y;
        moveCount = (int)__drawItemNum.y;

        if ( gap > screenMaxline * 0.6f )
        {
            DrawData( m_Viewlist );
            return;
        }

        if ( gap > 0 )
        {
            // Scrolling forward moves items one by one from the front of m_Viewlist to the back,
            // gap times line_Data_count in all; scrolling back moves them from the back to the
            // front.
            if ( newIndex > __oldAxis.y )
                _Process_Pooling( ref pool, ref keystore, 0, m_Viewlist.Count - 1, moveCount, gap, 0 );
            else
                _Process_Pooling( ref pool, ref keystore, m_Viewlist.Count - 1, 0, moveCount, gap, 0 );
        }

        List<poolingInfo> drawList = new List<poolingInfo>();
        for ( int i = 0; i < keystore.Count; ++i )
            drawList.Add( pool[keystore[i]] );

        DrawData( drawList );
    }

    /// <summary>
    /// Moves itemPerLine items per line for moveline lines from sIndex+offset to tindex+offset in
    /// m_Viewlist and repeats the move in the grid's sibling order, keeping both orders equal.
    /// offset is addspace minus one when addspace is nonzero, else zero. pool gets a fresh
    /// poolingInfo per moved object, keyed by instance ID, so an object moved twice is drawn once.
    /// </summary>
    private void _Process_Pooling( ref Dictionary<int, poolingInfo> pool, ref List<int> keystore, int sIndex, int tindex, int _moveItemCnt, int moveline, int addspace )
    {
        if ( _moveItemCnt <= 0 )
            return;

        poolingInfo item = null;
        int index = 0;
        // 8 items over 2 lines gives 4 per line; integer division drops any remainder.
        int itemPerLine = _moveItemCnt / moveline;
        int offset = ( addspace == 0 ) ? 0 : addspace - 1;
        int key = 0;

        for ( int line = 0; line < moveline; ++line )
        {
            for ( int i = 0; i < itemPerLine; ++i )
            {
                index = sIndex + offset;
                item = m_Viewlist[index];
                m_Viewlist.RemoveAt( index );

                index = tindex + offset;
                m_Viewlist.Insert( index, item );
                item.uiObj.transform.SetSiblingIndex( index );

                key = m_Viewlist[index].uiObj.GetInstanceID();
                if ( !pool.ContainsKey( key ) )
                {
                    keystore.Add( key );
                    pool.Add( key, new poolingInfo( item.uiObj ) );
                }
            }
        }
    }

    private void DrawData( List<poolingInfo> drawinfo )
    {
        if ( drawinfo.Count <= 0 )
            return;

        Vector2 relative = RelativeAxis( headAxis );
        int headIndex = (int)relative.y * line_Data_count;
        List<poolingInfo> drawList = new List<poolingInfo>();

        for ( int i = 0; i < drawinfo.Count; ++i )
        {
            try
            {
                drawinfo[i].RefreshUiIndex();
                drawinfo[i].dataIndex = headIndex + drawinfo[i].uiIndex;
                if ( drawinfo[i].dataIndex < dataSize )
                {
                    drawinfo[i].dataIndex = sortList[drawinfo[i].dataIndex];
                    drawList.Add( drawinfo[i] );
                }
            }
            catch
            {
            }
        }

        if ( drawList.Count <= 0 )
            return;

        // A draw_func takes over all drawing; the items' own Draw is then not called.
        if ( draw_func != null )
        {
            draw_func( objgrid, drawList.ToArray() );
            return;
        }

        for ( int i = 0; i < drawList.Count; ++i )
        {
            HM_ScrollObject scrollObj = drawList[i].uiScrollObj;
            // Stops at the first slot without an HM_ScrollObject, leaving later slots undrawn.
            if ( scrollObj == null )
                break;

            scrollObj.Draw( dataReference, drawList[i] );
        }
    }

    /// <summary>
    /// Items to draw from the head on: with 4 per line, head row 3 and column 0 the head index is
    /// 12, so 30 entries and a pool of 24 give min(18, 24) = 18.
    /// </summary>
    public int GetDrawNum()
    {
        if ( objgrid == null )
            return 0;

        int column = (int)( objgrid.arrangement == UIGrid.Arrangement.Horizontal ? headAxis.x : headAxis.y );
        int row = (int)( objgrid.arrangement == UIGrid.Arrangement.Vertical ? headAxis.x : headAxis.y );
        int headIndex = row * line_Data_count + column;
        return Mathf.Min( DataSize - headIndex, uiSize );
    }

    /// <summary>
    /// Needs a LobbyGrid on the grid's object, otherwise nothing is created; each new item is
    /// parented under that grid.
    /// </summary>
    public void CreateItems( HM_ScrollGrid grid, int create_cnt )
    {
        LobbyGrid newgrid = grid.GetComponent<LobbyGrid>();

        if ( newgrid == null )
            return;

        for ( int i = 0; i < create_cnt; ++i )
        {
            GameObject newObj = newgrid.AddItem();
            newObj.transform.parent = newgrid.transform;
        }
    }

    /// <summary>
    /// Rebuilds through Init when the pool is missing or its size no longer matches the grid's
    /// children. Otherwise takes the count from sortList, redoing lines and head when it changed
    /// and only redrawing when it did not.
    /// </summary>
    public void Refresh( bool isResetPosition = false, object _datareference = null )
    {
        if ( uiSize <= 0 || uiSize != objgrid.transform.childCount )
        {
            Init( sortList.Count );
            return;
        }

        bool sizeChanged = dataSize != sortList.Count;
        dataSize = sortList.Count;
        mCalculatedBounds = false;
        UpdateScrollbars();

        if ( sizeChanged )
            _Refresh();
        else
            DrawData( m_Viewlist );

        if ( isResetPosition )
        {
            // ResetPosition returns to the start; UpdateScrollView then recycles for the new head.
            ResetPosition();
            UpdateScrollView();
        }

        if ( objgrid != null )
            objgrid.Reposition();
    }

    /// <summary>
    /// Same flow as the other overload, with the data count given explicitly.
    /// </summary>
    public void Refresh( int _datasize, bool isResetPosition = false, object _datareference = null )
    {
        if ( uiSize <= 0 || uiSize != objgrid.transform.childCount )
        {
            Init( _datasize );
            return;
        }

        mCalculatedBounds = false;
        UpdateScrollbars();
        bool sizeChanged = dataSize != _datasize;
        dataSize = _datasize;

        if ( sizeChanged )
            _Refresh();
        else
            DrawData( m_Viewlist );

        if ( isResetPosition )
        {
            ResetPosition();
            UpdateScrollView();
        }

        if ( objgrid != null )
            objgrid.Reposition();
    }

    public void RefreshLine( bool isResetPosition = true )
    {
        // Ceiling of dataSize over items per line: 10 items at 4 per line give (10 + 3) / 4 = 3.
        // UpdateScrollView sees the new line_count only when mCalculatedBounds was cleared
        // beforehand.
        line_count = Mathf.Max( 0, ( dataSize + line_Data_count - 1 ) / line_Data_count );
        UpdateScrollbars();
        UpdateScrollView();

        if ( isResetPosition )
        {
            ResetPosition();
            objgrid.Reposition();
        }
    }

    /// <summary>
    /// Builds the virtual content box in panel space from the first cell's corner: across a line it
    /// spans szMaxOneLineItem cells, along the scroll line_count cells, growing right and down. The
    /// pivot shifts the box so it stays anchored at the grid's pivot.
    /// </summary>
    private Bounds CalculateRelativeWidgetBounds( bool considerInactive )
    {
        Vector3 min = new Vector3( float.MaxValue, float.MaxValue, float.MaxValue );
        Vector3 max = new Vector3( float.MinValue, float.MinValue, float.MinValue );
        float width = 0f;
        float height = 0f;
        float oneLineItems = szMaxOneLineItem;

        if ( objgrid != null )
        {
            Vector2 pivotOffset = NGUIMath.GetPivotOffset( objgrid.pivot );
            Matrix4x4 toLocal = mPanel.transform.worldToLocalMatrix;
            // The first cell sits centered at the grid origin, so for a top-left pivot (offset 0,
            // 1) this corner is half a cell left and half a cell up.
            Vector3 worldCorner = objgrid.transform.TransformPoint( new Vector3( -objgrid.cellWidth * Mathf.Lerp( 0.5f, -0.5f, pivotOffset.x ), objgrid.cellHeight * Mathf.Lerp( -0.5f, 0.5f, pivotOffset.y ) ) );
            Vector3 corner = toLocal.MultiplyPoint3x4( worldCorner );

            if ( objgrid.arrangement == UIGrid.Arrangement.Horizontal )
            {
                // With a top-left pivot both shifts are 0; with a right pivot the box moves left
                // by a full line's width.
                width = Mathf.Lerp( 0f, oneLineItems * itemWidth, pivotOffset.x );
                height = Mathf.Lerp( (float)( line_count * itemHeight ), 0f, pivotOffset.y );
            }
            else
            {
                width = Mathf.Lerp( 0f, (float)( line_count * itemWidth ), pivotOffset.x );
                height = Mathf.Lerp( oneLineItems * itemHeight, 0f, pivotOffset.y );
            }

            min.x = corner.x - (int)width;
            min.y = corner.y + (int)height;
            min.z = 0f;

            if ( objgrid.arrangement == UIGrid.Arrangement.Horizontal )
            {
                width = min.x + oneLineItems * itemWidth;
                height = min.y - line_count * itemHeight;
            }
            else
            {
                width = min.x + line_count * itemWidth;
                height = min.y - oneLineItems * itemHeight;
            }

            max.x = (int)width;
            max.y = (int)height;
            max.z = 0f;
        }

        // Encapsulate orders the two points, so min holding the top edge does no harm. Example:
        // Horizontal arrangement, top-left pivot, 4 per line, 3 lines and 100-pixel cells give a
        // box 400 wide and 300 high.
        Bounds result = new Bounds( min, Vector3.zero );
        result.Encapsulate( max );
        return result;
    }

    /// <summary>
    /// For each axis on which the bounds have extent, measures how far the view has moved into the
    /// content, normalizes it in _ProcessGetAxis, stores it in scrollPos and converts it to whole
    /// cells. Example: 1000 content, 500 view and value 0.2 give 0.2 × 500 = 100 pixels, which is 1
    /// cell of 100. Scrollbars are updated along the way.
    /// </summary>
    private Vector2 GetHeadAxis()
    {
        Vector2 axis = new Vector2();
        Bounds b = bounds;
        Vector2 bmin = b.min;
        Vector2 bmax = b.max;
        Vector4 clip = mPanel.finalClipRegion;
        float contentSize = 0f;
        float viewSize = 0f;
        float contentMin = 0f;
        float contentMax = 0f;
        float viewMin = 0f;
        float viewMax = 0f;
        float value = 0f;
        float scrollSize = 0f;

        if ( bmax.x > bmin.x )
        {
            // Rounded to an even integer so the half is whole: 501 becomes 500, half 250. A soft
            // clip's softness is then taken off each side.
            int intViewSize = Mathf.RoundToInt( clip.z );
            if ( ( intViewSize & 1 ) != 0 )
                intViewSize--;

            float halfViewSize = intViewSize * 0.5f;
            halfViewSize = Mathf.Round( halfViewSize );

            if ( mPanel.clipping == UIDrawCall.Clipping.SoftClip )
                halfViewSize -= mPanel.clipSoftness.x;

            contentSize = bmax.x - bmin.x;
            viewSize = halfViewSize * 2f;
            contentMin = bmin.x;
            contentMax = bmax.x;
            viewMin = clip.x - halfViewSize;
            viewMax = clip.x + halfViewSize;
            // contentMin becomes how far the view's near edge lies past the content's, contentMax
            // how much content remains past the view's far edge.
            contentMin = viewMin - contentMin;
            contentMax = contentMax - viewMax;

            _ProcessGetAxis( ref value, ref scrollSize, horizontalScrollBar, contentMin, contentMax, contentSize, viewSize, false );
            scrollPos.x = value;
            axis.x = (int)( value * scrollSize / itemWidth );
        }

        if ( bmax.y > bmin.y )
        {
            int intViewSize = Mathf.RoundToInt( clip.w );
            if ( ( intViewSize & 1 ) != 0 )
                intViewSize--;

            float halfViewSize = intViewSize * 0.5f;
            halfViewSize = Mathf.Round( halfViewSize );

            if ( mPanel.clipping == UIDrawCall.Clipping.SoftClip )
                halfViewSize -= mPanel.clipSoftness.y;

            contentSize = bmax.y - bmin.y;
            viewSize = halfViewSize * 2f;
            contentMin = bmin.y;
            contentMax = bmax.y;
            viewMin = clip.y - halfViewSize;
            viewMax = clip.y + halfViewSize;
            contentMin = viewMin - contentMin;
            contentMax = contentMax - viewMax;

            // Inverted so that 0 means the top of the content, since y grows upward.
            _ProcessGetAxis( ref value, ref scrollSize, verticalScrollBar, contentMin, contentMax, contentSize, viewSize, true );
            scrollPos.y = value;
            axis.y = (int)( value * scrollSize / itemHeight );
        }

        return axis;
    }

    /// <summary>
    /// The position is the hidden amount before the view over all hidden content. Example: 1000
    /// content, 500 view, 100 hidden before and 400 after give 0.1 and 0.4, padding 0.5, value 0.2
    /// (0.8 inverted), scroll size 500, bar size 0.5. Padding under 0.001 falls back to 1, or 0
    /// inverted. When the content fits, the overhangs are negated before the same formula.
    /// </summary>
    private void _ProcessGetAxis( ref float value, ref float szScroll, UIProgressBar slider, float contentMin, float contentMax, float contentSize, float viewSize, bool inverted )
    {
        szScroll = Mathf.Max( 0f, contentSize - viewSize );
        // Held while the slider is written so the scroll view's own scrollbar handler does not
        // move the content in response.
        mIgnoreCallbacks = true;
        float contentPadding;

        if ( viewSize < contentSize )
        {
            contentMin = Mathf.Clamp01( contentMin / contentSize );
            contentMax = Mathf.Clamp01( contentMax / contentSize );
            contentPadding = contentMin + contentMax;
            value = inverted ? ( ( contentPadding > 0.001f ) ? 1f - contentMin / contentPadding : 0f ) :
                ( ( contentPadding > 0.001f ) ? contentMin / contentPadding : 1f );
        }
        else
        {
            contentMin = Mathf.Clamp01( -contentMin / contentSize );
            contentMax = Mathf.Clamp01( -contentMax / contentSize );
            contentPadding = contentMin + contentMax;
            value = inverted ? ( ( contentPadding > 0.001f ) ? 1f - contentMin / contentPadding : 0f ) :
                ( ( contentPadding > 0.001f ) ? contentMin / contentPadding : 1f );

            if ( contentSize > 0f )
            {
                contentMin = Mathf.Clamp01( contentMin / contentSize );
                contentMax = Mathf.Clamp01( contentMax / contentSize );
                contentPadding = contentMin + contentMax;
            }
        }

        if ( slider != null )
        {
            UIScrollBar scrollBar = slider as UIScrollBar;
            if ( scrollBar != null )
                scrollBar.barSize = 1f - contentPadding;
            slider.value = value;
        }

        mIgnoreCallbacks = false;
    }

    /// <summary>
    /// Every programmatic drag also runs UpdateScrollView so the pool follows the new position.
    /// </summary>
    public override void SetDragAmount( float x, float y, bool updateScrollbars )
    {
        base.SetDragAmount( x, y, updateScrollbars );
        UpdateScrollView();
    }

    /// <summary>
    /// Each relative move, drag steps included, then recycles through UpdateScrollView.
    /// </summary>
    public override void MoveRelative( Vector3 relative )
    {
        base.MoveRelative( relative );
        UpdateScrollView();
    }

    /// <summary>
    /// Empty, so calls here do not touch the scrollbars; their size and value are set in
    /// _ProcessGetAxis from the virtual bounds.
    /// </summary>
    public override void UpdateScrollbars( bool recalculateBounds )
    {
    }

    public void Draw_AfterSorting( stSortInfo.onCompleteSortc sortFunc, int _compareSize )
    {
        // Refresh then takes the data count from the sorted list and redraws.
        sortInfo.Sort( sortFunc, _compareSize );
        Refresh( false, null );
    }

    public void Draw_AfterSorting( stSortInfo.onCompleteSortc sortFunc, params int[] __sortKey )
    {
        sortInfo.Sort( sortFunc, __sortKey );
        Refresh( false, null );
    }

    /// <summary>
    /// Only reorders sortList; nothing is redrawn until Refresh.
    /// </summary>
    public void Sort( stSortInfo.onCompleteSortc sortFunc, int _compareSize = 0 )
    {
        sortInfo.Sort( sortFunc, _compareSize );
    }

    public void Sort( stSortInfo.onCompleteSortc sortFunc, params int[] __sortKey )
    {
        sortInfo.Sort( sortFunc, __sortKey );
    }

    public override bool shouldMoveHorizontally
    {
        get { return base.shouldMoveHorizontally; }
    }

    public override bool shouldMoveVertically
    {
        get { return base.shouldMoveVertically; }
    }

    protected override bool shouldMove
    {
        get { return base.shouldMove; }
    }
}

/// <summary>
/// Layers a second sort list over the view's: the view's DrawData maps slots through its own
/// sortList, then DrawItems maps that result through this one before calling the user's draw
/// function.
/// </summary>
[System.Serializable]
public class HM_ScrollViewController : MonoBehaviour
{
	/// <summary>
	/// HM_ScrollView
	/// </summary>
	public HM_ScrollView scrollview;

	/// <summary>
	/// Scroll Grid
	/// </summary>
	public HM_ScrollGrid grid;

    /// <summary>
    /// User draw callback; the view calls DrawItems, which forwards here.
    /// </summary>
    HM_ScrollView.DrawItemFunc dfunc;

    /// <summary>
    /// Sort Info
    /// </summary>
    stSortInfo sortInfo = new stSortInfo();

    public List<int> sortList
    {
        get { return sortInfo.sortList; }
    }

    /// <summary>
    /// Sizes the controller's sort list first, even without a view. When the view has no grid yet,
    /// this component's grid and creator are registered; otherwise only the draw callback is
    /// replaced and the view keeps its grid and creator.
    /// </summary>
    public void Init( int size, HM_ScrollView.CreateUIFunc createFunc, HM_ScrollView.DrawItemFunc drawFunc )
    {
        sortInfo.InitializeContentList( size );

        if ( scrollview == null )
            return;

        dfunc = drawFunc;
        if ( scrollview.objgrid == null )
        {
            HM_ScrollView.CreateUIFunc newcreatefunc = ( createFunc == null ) ? CreateItems : createFunc;
            scrollview.RegisterValues( grid, newcreatefunc, new HM_ScrollView.DrawItemFunc( DrawItems ) );
        }
        else
            scrollview.draw_func = new HM_ScrollView.DrawItemFunc( DrawItems );

        scrollview.Init( size );
    }

    public void CreateItems( HM_ScrollGrid grid, int create_cnt )
    {
        LobbyGrid newgrid = grid.GetComponent<LobbyGrid>();

        if ( newgrid == null )
            return;

        for ( int i = 0; i < create_cnt; ++i )
        {
            GameObject newObj = newgrid.AddItem();
            newObj.transform.parent = newgrid.transform;
        }
    }

    /// <summary>
    /// Rewrites dataIndex in place; if any lookup throws, nothing in the batch is drawn, though
    /// earlier entries are already rewritten.
    /// </summary>
    public void DrawItems( HM_ScrollGrid grid, poolingInfo[] drawInfo )
    {
        try
        {
            for ( int i = 0; i < drawInfo.Length; ++i )
                drawInfo[i].dataIndex = sortList[drawInfo[i].dataIndex];
        }
        catch ( System.Exception )
        {
            return;
        }

        if ( dfunc != null )
        {
            dfunc( grid, drawInfo );            
        }
    }

    public void Refresh( bool isInit = false )
    {
        // Uses the controller's sort list size as the data count.
        scrollview.Refresh( sortInfo.sortList.Count );
    }

    /// <summary>
    /// item정렬 이후 draw 
    /// (contents list 가 정렬 후 draw 처리됩니다.
    /// 각 content의 위치정보 등은 soring에 사용한 기준정보를 참조하셔야합니다.)
    /// </summary>
    /// <param name="sortFunc"> [ NGUISort ] [int , out stSortInfo ] </param>
    /// <param name="_compareSize">비교기준에 들어갈 객체의 갯수</param>
    public void Draw_AfterSorting( stSortInfo.onCompleteSortc sortFunc, int _compareSize )
    {
        sortInfo.Sort( sortFunc, _compareSize );
        // Refresh with no count takes its size from the view's own sortList, not this one.
        scrollview.Refresh();
    }
    /// <summary>
    /// item정렬 이후 draw 
    /// (contents list 가 정렬 후 draw 처리됩니다.
    /// 각 content의 위치정보 등은 soring에 사용한 기준정보를 참조하셔야합니다.)
    /// </summary>
    /// <param name="sortFunc"> [ NGUISort ] [int , out stSortInfo ] </param>
    /// <param name="__sortKey">비교기준에 들어갈 변수</param>
    public void Draw_AfterSorting( stSortInfo.onCompleteSortc sortFunc, params int[] __sortKey )
    {
        sortInfo.Sort( sortFunc, __sortKey );
        scrollview.Refresh();
    }

    /// <summary>
    /// Item 정렬 (UiList 정렬시 속도문제로 인해서 상속받지 않고
    /// sortInfo.SortList만 변경한다. 별도로 sortList를 0 ~ n까지 차례대로 가지고
    /// 필요하면 참조하여 사용 necessary.)
    /// sortInfo.sortList 사용하면 정렬하는내용이 달라진다.
    /// </summary>
    /// <param name="sortFunc">Sort func.</param>
    /// <param name="_compareSize">비교기준에 들어갈 객체의 갯수</param>
    public void Sort( stSortInfo.onCompleteSortc sortFunc, int _compareSize = 0 )
    {
        sortInfo.Sort( sortFunc, _compareSize );
    }

    /// <summary>
    /// Item 정렬 (UiList 정렬시 속도문제로 인해서 상속받지 않고
    /// sortInfo.SortList만 변경한다. 별도로 sortList를 0 ~ n까지 차례대로 가지고
    /// 필요하면 참조하여 사용 necessary.)
    /// sortInfo.sortList 사용하면 정렬하는내용이 달라진다.
    /// </summary>
    /// <param name="sortFunc">Sort func.</param>
    /// <param name="__sortKey">비교기준에 들어갈 객체들</param>
    public void Sort( stSortInfo.onCompleteSortc sortFunc, params int[] __sortKey )
    {
        sortInfo.Sort( sortFunc, __sortKey );
    }


    /// <summary>
    /// Quicksort of the whole sortList using sortInfo.pSort as comparator.
    /// </summary>
    private void TestSort(  )
    {
        TestSort( 0, sortList.Count - 1 );
    }

    /// <summary>
    /// The last element is the pivot; left skips entries for which pSort against the pivot is 0 or
    /// less, right skips entries the pivot compares 0 or less against, then they swap. Example: [3,
    /// 1, 2] swaps to [1, 3, 2], the pivot then swaps into slot 1 giving [1, 2, 3], and each
    /// one-element side returns.
    /// </summary>
    private void TestSort( int left, int right )
    {
        if ( left >= right )
            return;

        int _left = left;
        int _right = right;

        while ( left < right )
        {
            while ( sortInfo.pSort( sortList[left], sortList[_right], sortInfo ) <= 0 && left < right )
                ++left;
            if ( left > right )
                break;
            while ( sortInfo.pSort( sortList[_right], sortList[right], sortInfo ) <= 0 && left < right )
                --right;
            if ( left > right )
                break;

            _Swap( left, right );
        }

        _Swap( right, _right );

        TestSort( _left, right - 1 );
        TestSort( right + 1, _right );
    }

    /// <summary>
    /// Out-of-range indices are caught, and the list stays unchanged because the first failing
    /// access comes before any write.
    /// </summary>
    private void _Swap(int a, int b)
    {

        try
        {
            int tmp = sortList[a];
            sortList[a] = sortList[b];
            sortList[b] = tmp;
        }
        catch
        {

        }
    }
}
