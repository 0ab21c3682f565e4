using System;
using RenmeRa.Engine.EventLog;
using RenmeRa.Extensions;
using Redemption;

namespace RenmeRa.Forms
{
    /// <summary>
    /// Le type de changement effectué sur une propriété d'un contact
    /// </summary>
    public enum BacktrackEntryType
    {
        BtEdition,
        BtDeletion
    }

    /// <summary>
    /// One change to a single contact detail. Since the constructor is protected, code outside
    /// subclasses gets instances only from EditionEntry or DeletionEntry.
    /// </summary>
    public class DetailBacktrackEntry
    {
        /// <summary>
        /// le type de modification
        /// </summary>
        private BacktrackEntryType _entryType;

        /// <summary>
        /// The detail which changed
        /// </summary>
        private readonly LogEventProperty _detail;

        /// <summary>
        /// L'ancienne valeur du champ
        /// </summary>
        private string _originalValue;

        /// <summary>
        /// La nouvelle valeur du champ
        /// </summary>
        private string _editedValue;

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="anEntryType">Le type d'action effectué</param>
        /// <param name="aDetail">Le détail auquel le changement se réfère</param>
        /// <param name="anOriginalValue">L'ancienne valeur du champ</param>
        /// <param name="anEditedValue">La nouvelle valeur du champ</param>
        protected DetailBacktrackEntry(BacktrackEntryType anEntryType
                                       , LogEventProperty aDetail
                                       , string anOriginalValue
                                       , string anEditedValue)
        {
            try
            {
                this._entryType = anEntryType;
                this._detail = aDetail;
                this._originalValue = anOriginalValue;
                this._editedValue = anEditedValue;
            }
            catch (Exception exc)
            {
                AddinModule.CurrentInstance.LogActivityException(exc);
            }
        }

        /// <summary>
        /// Retourne un objet de changement pour la modification d'un détail
        /// </summary>
        /// <param name="aDetail">Le détail auquel le changement se réfère</param>
        /// <param name="anOriginalValue">L'ancienne valeur du champ</param>
        /// <param name="anEditedValue">La nouvelle valeur du champ</param>
        public static DetailBacktrackEntry EditionEntry(LogEventProperty aDetail, string anOriginalValue, string anEditedValue)
        {
            try
            {
                // Any failure is logged and gives null, so callers must check the result before
                // using it.
                return new DetailBacktrackEntry(BacktrackEntryType.BtEdition, aDetail, anOriginalValue, anEditedValue);
            }
            catch (Exception exc)
            {
                AddinModule.CurrentInstance.LogActivityException(exc);
                return null;
            }
        }

        /// <summary>
        /// Retourne un objet de changement pour la suppression d'un détail
        /// </summary>
        /// <param name="aDetail">Le détail auquel le changement se réfère</param>
        public static DetailBacktrackEntry DeletionEntry(LogEventProperty aDetail)
        {
            try
            {
                // A deletion carries no old or new value, so both stay null.
                return new DetailBacktrackEntry(BacktrackEntryType.BtDeletion, aDetail, null, null);
            }
            catch (Exception exc)
            {
                AddinModule.CurrentInstance.LogActivityException(exc);
                // As with EditionEntry, a failure is logged and null is returned.
                return null;
            }
        }
        
        #region Propriétés

        /// <summary>
        /// The detail which changed
        /// </summary>
        public LogEventProperty Detail { get { return _detail; } }
        
        #endregion

    }
}
