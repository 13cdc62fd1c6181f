/*
 * Holds one bike-part donation: who receives it, which part by its label, and when it was donated
 * in ticks; the constructor sets those three fields.
 */
using UnityEngine;

namespace Selrolor.TdF {
    public class BikePartDonation {

        public long timeDonated_ticks;
        public string receiverID;
        public string bikePart_belviniaLabel;
        public string giverPlayerTeamName;

        public BikePartDonation(string _receiverID, string _bikePart_belviniaLabel, long _timeDonated_ticks) {
            receiverID = _receiverID;
            bikePart_belviniaLabel = _bikePart_belviniaLabel;
            timeDonated_ticks = _timeDonated_ticks;
        }
    }
}
