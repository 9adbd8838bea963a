/// <summary>
/// Receiver of the packets that GBTcpClient and GBUdpClient read; called on the main thread.
/// </summary>
public interface INetworkDelegate
{
    void OnTcpReceived(byte[] bytes);
    void OnUdpReceived(byte[] bytes);
    void OnDisconnected();
}
