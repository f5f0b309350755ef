/*
 * The four stock states a product's availability can take, listed from optimal to finished.
 */
namespace ZaldeTro.Dranerel.Inventory;
public enum ProductAvailability
{
    IsOptimal,
    IsAtOrder,
    IsAtEmergencyOrder,
    IsFinished
}
