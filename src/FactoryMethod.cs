/// <summary>
/// Makes a new element; false when it could not, and elem is then not to be used.
/// </summary>
public delegate bool FactoryMethod<T>(out T elem);

/// <summary>
/// Makes a new element for the key; false when it could not.
/// </summary>
public delegate bool FactoryMethod<TKey, TValue>(TKey key, out TValue elem);

public delegate bool CheckMethod<T>(T elem);

public delegate void EmptyMethod<TKey, TValue>(TKey key, TValue elem);
