/*
 * Reads the client's obstetric history header and its detail rows inside one ObHistoryAccess
 * scope, which disposes the access object after both calls. ObHistory takes the first header row
 * and stays null when none is returned; ObHistoryDetails holds whatever GetlAllDetails returned.
 */
using System.Collections.Generic;
using System.Linq;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;

namespace PriviLor.ViewModels
{
    /// <summary>
    /// Obstetric history
    /// </summary>
    class ObHistoryViewModel : BaseViewModel
    {
        int m_clientId;
        public Av_ObHistory ObHistory { get; private set; }
        public IEnumerable<Av_ObHistoryDetails> ObHistoryDetails { get; private set; }
        public ObHistoryViewModel(int clientId)
        {
            m_clientId = clientId;
            using (var obHistoryAccess = new ObHistoryAccess())
            {
                var obHistory = obHistoryAccess.GetlAllItems(m_clientId);
                if (obHistory != null && obHistory.Count() > 0)
                {
                    ObHistory = obHistory.First();
                }
                ObHistoryDetails = obHistoryAccess.GetlAllDetails(m_clientId);
            }
        }
    }
}
