/*
 * Pairs a numeric value with a flag marking whether it came from direct formatting. Update decides
 * which of two such values wins when formatting layers are combined, and Clone yields a separate
 * instance with the same two fields.
 */
using System;

namespace Drarivan.ImageGearPresentationForWeb
{
    internal class BFD : ICloneable
    {
        #region Fields

        private double mValue;
        private bool mIsDirectFormatting;

        #endregion Fields


        #region Constructors

        public BFD( double pValue, bool pIsDirectFormatting )
        {
            Value = pValue;
            IsDirectFormatting = pIsDirectFormatting;
        }

        #endregion Constructors


        #region Properties

        public double Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }

        public bool IsDirectFormatting
        {
            get
            {
                return mIsDirectFormatting;
            }
            set
            {
                mIsDirectFormatting = value;
            }
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// Null on either side returns the other argument. Otherwise the new value wins unless the
        /// current one is direct and the new one is not. Current direct 12 with new non-direct 10
        /// keeps 12; current non-direct 12 with new 10 of either kind gives 10. One of the
        /// arguments is returned, never a copy.
        /// </summary>
        public static BFD Update( BFD pCurData, BFD pNewData )
        {
            if ( pCurData == null )
                return pNewData;

            if ( pNewData == null )
                return pCurData;

            if ( pCurData.IsDirectFormatting && pNewData.IsDirectFormatting )
                return pNewData;
            else if ( !pCurData.IsDirectFormatting )
                return pNewData;
            else
                return pCurData;
        }

        public BFD Clone()
        {
            return new BFD( Value, IsDirectFormatting );
        }

        #endregion Methods


        #region Explicit Interface Members

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion Explicit Interface Members
    }
}
