namespace CryptZip.ManageConnection
{
    /// <summary>
    /// Сообщает, устанавливается ли сейчас соединение
    /// </summary>
    public enum EstablishConnectionState
    {
        /// <summary>
        /// Value 0, so any unset field of this type starts here.
        /// </summary>
        NoConnection,
        PubKeyArrived,//пришел открытый ключ
        SecretKeyACKArrived,//пришло подтверждение секретного ключа
        ConnectionEstablished//соединение установлено
    }
    /// <summary>
    /// Сообщает, принимается ли сейчас соединение
    /// </summary>
    public enum ReceiveConnectionState
    {
        /// <summary>
        /// Also value 0 and the default.
        /// </summary>
        NoConnection,
        SecretKeyArrived,//пришел секретный ключ
        ConnectionReceived//соединение принято
    }
}
