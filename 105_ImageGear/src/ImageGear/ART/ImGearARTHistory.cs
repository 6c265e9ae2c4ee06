namespace ImageGear.ART
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using ImageGear;
    using ImageGear.Core;
    using AnnotationConversion;

    /// <summary>
    /// Represents commands used for marks undoing and redoing.
    /// </summary>
    public class ImGearARTHistory
    {
        ImGearARTPage m_page;
        List<HistoryAction> m_history;
        int m_index = -1;
        Stream m_stream;
        bool m_bWriteUndo = true;
        bool m_bUndoPause;
        ImGearARTHistoryEventHandler m_HistoryChanged;
        bool m_enabled;
        bool m_recordSelection;
        bool m_recordZOrder;
        uint m_limit;
        string m_recordGuid;

        /// <summary>
        /// Event indicating that ARTpage history is changed.
        /// </summary>
        public event ImGearARTHistoryEventHandler HistoryChanged
        {
            add
            {
                ImGearARTHistoryEventHandler oldHandler;
                ImGearARTHistoryEventHandler newHandler;
                // Lock-free add. If another thread swapped the delegate between the read and the
                // exchange, the combine is retried on the newer value.
                do
                {
                    oldHandler = m_HistoryChanged;
                    newHandler = (ImGearARTHistoryEventHandler)Delegate.Combine(oldHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref m_HistoryChanged, newHandler, oldHandler) != oldHandler);
            }
            remove
            {
                ImGearARTHistoryEventHandler oldHandler;
                ImGearARTHistoryEventHandler newHandler;
                // Lock-free remove, retried the same way as add.
                do
                {
                    oldHandler = m_HistoryChanged;
                    newHandler = (ImGearARTHistoryEventHandler)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_HistoryChanged, newHandler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// True if ARTpage history is enabled, otherwise false.
        /// </summary>
        public bool IsEnabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        /// <summary>
        /// True if marks selection actions are recorded, otherwise false.
        /// </summary>
        public bool IsSelectionRecorded
        {
            get { return m_recordSelection; }
            set { m_recordSelection = value; }
        }

        /// <summary>
        /// True if marks z-order changing actions are recorded, otherwise false.
        /// </summary>
        public bool IsZOrderRecorded
        {
            get { return m_recordZOrder; }
            set { m_recordZOrder = value; }
        }

        /// <summary>
        /// True if grouping is on, otherwise false.
        /// </summary>
        public bool IsGroupingHistoryOn
        {
            // Grouping is on exactly while a group id is set between BeginGroupingHistory and
            // EndGroupingHistory.
            get { return RecordGUID != null; }
        }

        /// <summary>
        /// ARTpage history stream.
        /// </summary>
        public Stream Stream
        {
            get { return m_stream; }
            set
            {
                // Stored records hold offsets into the current stream, so a different stream, or
                // switching between a stream and none, makes them meaningless. The history is
                // cleared.
                if (value != m_stream)
                {
                    m_stream = value;
                    Clear();
                }
            }
        }

        /// <summary>
        /// Stack items count limit.
        /// </summary>
        public uint Limit
        {
            get { return m_limit; }
            set { m_limit = value; }
        }

        /// <summary>
        /// Contains the number of the history records for undoing operations.
        /// </summary>
        public uint UndoCount
        {
            get
            {
                uint count = 0;
                if (IsEnabled)
                {
                    string prevGuid = null;
                    // Consecutive records sharing a non-null group id count as one step. For
                    // example, ids [null, A, A, null] give 3.
                    for (int i = 0; i <= m_index; i++)
                    {
                        if (m_history[i].RecordGUID != null && m_history[i].RecordGUID == prevGuid)
                            continue;

                        prevGuid = m_history[i].RecordGUID;
                        ++count;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Contains the number of the history records for redoing operations.
        /// </summary>
        public uint RedoCount
        {
            get
            {
                uint count = 0;
                if (IsEnabled)
                {
                    string prevGuid = null;
                    // Same grouping rule as UndoCount, applied to the records after the current
                    // index.
                    for (int i = m_index + 1; i < m_history.Count; i++)
                    {
                        if (m_history[i].RecordGUID == null || m_history[i].RecordGUID != prevGuid)
                        {
                            prevGuid = m_history[i].RecordGUID;
                            ++count;
                        }
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Represents GUID for current recording action.
        /// </summary>
        string RecordGUID
        {
            get { return m_recordGuid; }
            set { m_recordGuid = value; }
        }

        /// <summary>
        /// Indicates whether actions are currently being recorded.
        /// </summary>
        bool IsUndoing
        {
            // False while Undo or Redo is running, and while history is disabled or suspended.
            get { return IsEnabled && m_bWriteUndo; }
        }

        /// <summary>
        /// Creates history for the given page.
        /// </summary>
        internal ImGearARTHistory(ImGearARTPage page)
        {
            m_page = page;
            m_history = new List<HistoryAction>();
            IsEnabled = true;
            IsSelectionRecorded = false;
            IsZOrderRecorded = false;
            RecordGUID = null;
            // 0 means no limit on the number of undo steps.
            Limit = 0;
        }

        /// <summary>
        /// Starts grouping of the following history records into one step.
        /// </summary>
        public void BeginGroupingHistory()
        {
            // Each call starts a new group id. Calling it again before EndGroupingHistory starts a
            // separate group rather than nesting.
            Guid guid = Guid.NewGuid();
            RecordGUID = guid.ToString();

            RaiseHistoryChanged();
        }

        /// <summary>
        /// Ends grouping of history records.
        /// </summary>
        public void EndGroupingHistory()
        {
            // Records added after this carry a null id and become individual undo steps.
            RecordGUID = null;

            RaiseHistoryChanged();
        }

        /// <summary>
        /// Delete commands history.
        /// </summary>
        public void Clear()
        {
            m_history.Clear();
            m_index = -1;
            // Truncates the caller's stream so that the offsets restart at 0 together with the
            // empty list.
            if (m_stream != null)
                m_stream.SetLength(0);

            RaiseHistoryChanged();
        }

        /// <summary>
        /// Undo sequence of actions.
        /// </summary>
        public void Undo()
        {
            if (!IsEnabled || m_index < 0)
                return;

            // Recording is switched off while the actions run, so the page edits they make are not
            // written back into the history as new records.
            m_bWriteUndo = false;
            HistoryAction cmd;
            string guid = m_history[m_index].RecordGUID;
            string nextGuid;
            // Walks backwards while the previous record carries the same group id. A record with a
            // null id is always undone alone, even if its neighbours are also null.
            do
            {
                cmd = m_history[m_index];

                if (m_stream != null)
                {
                    // The stored length includes the trailing '\n' separator written by AddRecord,
                    // so one byte less is read. For example, a record at position 121 with length
                    // 95 reads the 94 XML bytes at 121..214.
                    byte[] buff = new byte[cmd.StreamLength - 1]; // skip separator
                    m_stream.Position = cmd.StreamPosition;
                    int count = m_stream.Read(buff, 0, (int)(cmd.StreamLength - 1)); // skip separator
                    using(MemoryStream memStream = new MemoryStream(buff))
                    {
                        // In stream mode the in-memory record holds only its position and length.
                        // Its contents are read back from the stream on every undo or redo.
                        cmd.Deserialize(memStream);
                    }
                }

                cmd.Undo(m_page);
                --m_index;
                
                // A record outside any group ends the step at once. Stopping at index -1 keeps the
                // next lookup from going out of range.
                if (guid == null || m_index < 0) break;
                nextGuid = m_history[m_index].RecordGUID;
            } while (nextGuid == guid);
            m_bWriteUndo = true;

            RaiseHistoryChanged();
        }

        /// <summary>
        /// Redo last undo action.
        /// </summary>
        public void Redo()
        {
            if (!IsEnabled || m_index + 1 >= m_history.Count)
                return;

            m_bWriteUndo = false;

            HistoryAction cmd;
            // The first record past the current index decides the group. Redo then runs forward
            // while the following record shares that id.
            string guid = m_history[m_index + 1].RecordGUID;
            
            do
            {
                cmd = m_history[m_index + 1];

                if (m_stream != null)
                {
                    byte[] buff = new byte[cmd.StreamLength - 1]; // skip separator
                    m_stream.Position = cmd.StreamPosition;
                    m_stream.Read(buff, 0, (int)(cmd.StreamLength - 1)); // skip separator

                    using(MemoryStream memStream = new MemoryStream(buff))
                    {
                        cmd.Deserialize(memStream);
                    }
                }

                cmd.Redo(m_page);
                ++m_index;
                
                // Ungrouped records are redone one at a time. The bounds check must come before
                // the loop condition, which reads m_index + 1.
                if (guid == null) break;
                if (m_index + 1 >= m_history.Count) break;
            } while (m_history[m_index + 1].RecordGUID == guid);

            m_bWriteUndo = true;

            RaiseHistoryChanged();
        }

        /// <summary>
        /// Raises HistoryChanged event.
        /// </summary>
        internal void RaiseHistoryChanged()
        {
            if (m_HistoryChanged != null)
                m_HistoryChanged(this, new ImGearARTHistoryEventArgs());
        }

        /// <summary>
        /// Indicates that marks recording should be turned off.
        /// </summary>
        internal bool SuspendRecording()
        {
            // When history is already disabled, nothing is paused and false is returned, so the
            // matching ResumeRecording leaves it disabled.
            if (!IsEnabled)
                return m_bUndoPause = false;

            m_bUndoPause = IsEnabled;
            IsEnabled = false;
            return true;
        }

        /// <summary>
        /// Indicates that marks recording should be turned on.
        /// </summary>
        internal bool ResumeRecording()
        {
            // Only re-enables history that SuspendRecording itself turned off. Otherwise it
            // returns false and changes nothing.
            if (!m_bUndoPause)
                return false;

            IsEnabled = m_bUndoPause;
            m_bUndoPause = false;
            return true;
        }

        /// <summary>
        /// Creates new record for mark adding.
        /// </summary>
        internal void RecordAddMark(MarkEntry mark, string groupName)
        {
            if (!IsUndoing) return;

            // if stream, than be lazy
            if (m_stream == null)
            {
                // The clone keeps later edits to the live mark from changing what this record
                // restores. The parent group is replaced by a new one carrying only the name and
                // description.
                MarkEntry markData = new MarkEntry((ImGearARTMark)mark.Mark.Clone(), mark.CoordinatesType, mark.Id);
                ImGearARTGroup grp = new ImGearARTGroup(mark.Mark.ParentGroup.Name, mark.Mark.ParentGroup.Description);
                markData.Mark.ParentGroup = grp;

                markData.Selected = mark.Selected;
                mark = markData;
            }

            AddRecord(new AddMarkAction(RecordGUID, mark, groupName));
            RaiseHistoryChanged();
        }

        /// <summary>
        /// Creates new record for RemoveMark() command.
        /// </summary>
        internal void RecordRemoveMark(MarkEntry mark, string groupName)
        {
            if (!IsUndoing) return;

            AddRecord(new RemoveMarkAction(RecordGUID, mark, groupName));
            RaiseHistoryChanged();
        }

        /// <summary>
        /// Creates new record for marks ChangeProperty() command.
        /// </summary>
        internal void RecordPropertyChange(ImGearARTMark mark, string name, object value, object newValue)
        {
            if (!IsUndoing) return;

            AddRecord(new ChangeMarkAction(RecordGUID, mark, name, value, newValue));
            RaiseHistoryChanged();
        }

        /// <summary>
        /// Creates new record for marks Move() command.
        /// </summary>
        internal void RecordMove(ImGearARTMark mark, int deltaX, int deltaY)
        {
            if (!IsUndoing) return;

            AddRecord(new MoveMarkAction(RecordGUID, mark, deltaX, deltaY));
            RaiseHistoryChanged();
        }

        /// <summary>
        /// Creates new record for marks Rotate() command.
        /// </summary>
        internal void RecordRotate(ImGearARTMark mark, ImGearPoint center, ImGearRotationValues value)
        {
            if (!IsUndoing) return;

            AddRecord(new RotateMarkAction(RecordGUID, mark, center, value));
            RaiseHistoryChanged();
        }

        /// <summary>
        /// Creates new record for marks Flip() command.
        /// </summary>
        internal void RecordFlip(ImGearARTMark mark, ImGearPoint center, ImGearFlipModes value)
        {
            if (!IsUndoing) return;

            AddRecord(new FlipMarkAction(RecordGUID, mark, center, value));
            RaiseHistoryChanged();
        }

        /// <summary>
        /// Creates new record for mark selection state change.
        /// </summary>
        internal void RecordSelection(MarkEntry mark)
        {
            if (!IsUndoing) return;
            // Selection changes are skipped unless IsSelectionRecorded is on, which is off by
            // default.
            if (!IsSelectionRecorded) return;

            AddRecord(new SelectMarkAction(RecordGUID, mark));
            RaiseHistoryChanged();
        }

        /// <summary>
        /// Creates new record for group property change.
        /// </summary>
        internal void RecordGroupPropertyChange(ImGearARTGroup group, string name, object value, object newValue)
        {
            if (!IsUndoing) return;

            AddRecord(new GroupChangeAction(RecordGUID, group, name, value, newValue));
            RaiseHistoryChanged();
        }

        /// <summary>
        /// Creates new record for page property change.
        /// </summary>
        internal void RecordPagePropertyChange(ImGearARTPage page, string name, object value, object newValue)
        {
            if (!IsUndoing) return;

            AddRecord(new PageChangeAction(RecordGUID, page, name, value, newValue));
            RaiseHistoryChanged();
        }

        /// <summary>
        /// Creates new record for group name change.
        /// </summary>
        internal void RecordGroupRename(string oldName, string newName)
        {
            if (!IsUndoing) return;

            // Renaming a group to its own name adds no record.
            if (oldName == newName) return;

            AddRecord(new ZOrderChangeAction(RecordGUID, oldName, newName));
            RaiseHistoryChanged();
        }

        /// <summary>
        /// Creates new record for move group command.
        /// </summary>
        internal void RecordPosition(ImGearARTMark rep, ImGearPoint moveVector)
        {
            if (!IsUndoing) return;

            AddRecord(new AddPointAction(RecordGUID, rep, moveVector));
            RaiseHistoryChanged();
        }

        /// <summary>
        /// Creates new record for point list change for one mark.
        /// </summary>
        internal void RecordPoints(ImGearARTMark mark, int index, ImGearPoint[] points)
        {
            if (!IsUndoing) return;

            AddRecord(new ReplacePointsAction(RecordGUID, mark, index, points));
            RaiseHistoryChanged();
        }

        /// <summary>
        /// Creates new record for move mark point.
        /// </summary>
        internal void RecordPointChange(ImGearARTMark mark, int index, ImGearPoint oldPos, ImGearPoint newPos)
        {
            if (!IsUndoing) return;

            AddRecord(new ReplaceSinglePointAction(RecordGUID, mark, index, oldPos, newPos));
            RaiseHistoryChanged();
        }

        /// <summary>
        /// Add command to history.
        /// </summary>
        void AddRecord(HistoryAction cmd)
        {
            if (!IsUndoing)
                return;

            // Cut history's tail
            m_history.RemoveRange(m_index + 1, m_history.Count - m_index - 1);

            if (m_stream != null)
            {
                // The new record starts right after the current record's bytes, including its
                // separator. With no current record it starts at 0. For example, records at (0,
                // 121) and (121, 95) put the next one at 216.
                long pos = (m_index >= 0) ? (m_history[m_index].StreamPosition + m_history[m_index].StreamLength) : 0;
                m_stream.SetLength(pos);// crop stream at new position
                m_stream.Position = pos;

                cmd.Serialize(m_stream);
                // This separator byte is counted in StreamLength and skipped again when reading in
                // Undo and Redo.
                m_stream.WriteByte((byte)'\n'); // write separator to stream

                // A fresh, empty instance of the same action type is stored with only the group
                // id, position and length. The full data lives in the stream. Limit is not applied
                // on this path.
                m_history.Add(cmd.Create(cmd.RecordGUID, pos, m_stream.Length - pos));
                ++m_index;
                return;
            }

            if (Limit > 0)
            {
                // cut history's head according the limit
                uint count = Limit - 1;
                while (m_history.Count > 0 && UndoCount > count)
                {
                    m_history.RemoveAt(0);
                    --m_index;
                }
            }

            m_history.Add(cmd);
            ++m_index;
        }
    }
}
