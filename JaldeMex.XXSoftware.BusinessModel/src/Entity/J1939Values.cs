/*
 * Each member's numeric value matches its name's suffix, so casting Speed_500 to int gives 500.
 */
namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    public enum J1939_BusSpeedValue
    {
        Speed_250 = 250,
        Speed_500 = 500,
    }

    public enum J1939_NoiseIndicationValue
    {
        NoiseIndValue_100 = 100,
        NoiseIndValue_6400 = 6400,
    }
}
