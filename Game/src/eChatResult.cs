/// <summary>
/// Result code of the chat server's login ack (the int after the NullMsg head); any other value is
/// a failed login.
/// </summary>
public enum eChatResult
{
    ECR_SUCCESS = 0,
}
