/*
 * Checks activation IDs shaped like "A-W3G5-CX9D-TW7N". idValid walks the string by 1-based
 * position, enforcing fixed characters and the symbol alphabet. It builds a weighted checksum and
 * returns a bit set of item type and product type, or 0 for any invalid ID. The public getters
 * expose the flag values so callers can test bits of that result.
 */
using System;

namespace PrivaNex
{
    public class IDChecker
    {
        //very important parameters
        private static string ENTITLEMENT_ID_PREFIX = "E";
        private static string LINEITEM_ID_PREFIX = "A";

        private static string PRODUKTTYPE_COMERCIAL = "C";
        private static string PRODUKTTYPE_FREE = "F";

        /// <summary>
        /// The 31 allowed symbols, where each symbol's index is its digit value in the checksum.
        /// </summary>
        private static char[] idMap =  { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'J',
	   'K', 'L', 'M', 'N', 'P', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z', '2',
	   '3', '4', '5', '6', '7', '8', '9' };
       
        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private IDChecker()
        {
            

        }
        public static int idValid(string id)
        {
            int idType = 0;
            int pk32Sum = 0;
            char ch;
            int idCardinal = 0;
            char id_check = ' ';

            // Uppercasing lets lowercase input pass; a null id throws here.
            id = id.ToUpper();

            if (id.Length != ACTVIVATION_ID_LENGTH)
            {
                return 0;
            }

            for (int i = 1; i <= ACTVIVATION_ID_LENGTH; i++)
            {

                ch = id.Substring(i - 1, 1).ToCharArray()[0];

                if (i == ITEMTYPE_POS)
                {
                    if (ch != (ID_A) && ch != (ID_E))
                        return 0;
                    // A valid ID sets one item bit and one product bit, so a valid result is never
                    // 0, e.g. "A…C…" gives 4|2 = 6.
                    idType |= (ch == (ID_A)) ? ACTIVATION : ENTITLEMENT;
                }
                if (i == PRODCUTYPE_POS)
                {
                    if (ch != (ID_C) && ch != (ID_F))
                        return 0;
                    idType |= (ch == (ID_C)) ? COMMERCIAL : FREE;
                }

                // Positions 2, 7 and 12 must be '-'; every other position must be an idMap symbol.
                if ((i == 2) || (i == 7) || (i == 12))
                {
                    if (ch != ID_DELIMITER)
                        return 0;
                }
                else if (GetCardinalByValue(ch) == -1)
                    return 0;


                // Position 14 holds the check symbol and is left out of the sum; each other symbol
                // adds its index times its position, e.g. 'C' (index 2) at position 3 adds 6.
                if (i == CHECKSUMM_POS)
                    id_check = ch;
                else if (ch != (ID_DELIMITER))
                {
                    idCardinal = GetCardinalByValue(ch);
                    pk32Sum += idCardinal * i;
                }
            }

            // The remainder is 0–30, always a valid idMap index.
            pk32Sum %= idMap.Length;
            if (id_check != GetValueByCardinal(pk32Sum))
                return 0;
            
            return idType;
            
        }

        private static int GetCardinalByValue(char character)
        {
             for (int index = 0; index < idMap.Length; index++)
                if (character == idMap[index])
                    return index;
            return -1;
        }

        private static char GetValueByCardinal(int cardinal)
        {
                return idMap[cardinal];
        }

        private static int ACTVIVATION_ID_LENGTH = "A-W3G5-CX9D-TW7N".Length;
        private static int CHECKSUMM_POS = 14;
        private static char ID_DELIMITER = '-';
        /// <summary>
        /// Static initializers run in textual order, so the prefix strings above must stay declared
        /// before these lines or they would still be null here.
        /// </summary>
        private static char ID_A = LINEITEM_ID_PREFIX.ToCharArray()[0];
        private static char ID_E = ENTITLEMENT_ID_PREFIX.ToCharArray()[0];
        private static char ID_C = PRODUKTTYPE_COMERCIAL.ToCharArray()[0];
        private static char ID_F = PRODUKTTYPE_FREE.ToCharArray()[0];
        private static int PRODCUTYPE_POS = 8;
        private static int ITEMTYPE_POS = 1;

        private static int FREE = 1;
        private static int COMMERCIAL = 2;
        private static int ACTIVATION = 4;
        private static int ENTITLEMENT = 8;

        public static int GetEntitlement()
        {
            return ENTITLEMENT;
        }
        public static int GetActivation()
        {
            return ACTIVATION;
        }
        public static int GetFree()
        {
            return FREE;
        }
        public static int GetCommercial()
        {
            return COMMERCIAL;
        }
    }
}
