namespace A
{
    /// <summary>
    /// What the edit mode (OE) is doing with the mouse.
    /// </summary>
    internal enum BE
    {
        /// <summary>Nothing: the next press selects a mark or starts the chosen tool.</summary>
        A,
        /// <summary>Dragging a selection rectangle.</summary>
        B,
        /// <summary>Drawing a new mark with the toolbar's tool.</summary>
        C,
        /// <summary>Pressed on a selected mark, not moved yet.</summary>
        D,
        /// <summary>Moving the selected marks.</summary>
        E,
        /// <summary>Resizing a mark by one of its handles.</summary>
        F
    }
}
