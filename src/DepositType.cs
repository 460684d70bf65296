// How the player paid a deposit, sent with the deposit analytics event. No value may be named
// deposit_type, since the name is also used as a key beside that key.
public enum DepositType
{
    UPI,
    Paytm,
    Card
}
