using System;

// Owns one native block of T and frees it: a rooted block (a 4-byte root to managed data first)
// through its root, any other as a native array of pointers.
internal abstract unsafe class NativeBlockPointer<T> : IDisposable where T : unmanaged
{
	private T* Block;
	private readonly bool bRooted;

	protected NativeBlockPointer(bool bInRooted) { bRooted = bInRooted; }

	public T* Get() { return Block; }

	public bool IsValid() { return Block != null; }

	// Frees the block held, unless it is NewBlock, and takes ownership of NewBlock (may be null).
	public void Reset(T* NewBlock)
	{
		if (Block != null && Block != NewBlock)
		{
			if (bRooted)
			{
				NativeRoot.Delete(Block);
			}
			else
			{
				((NativeArray*)Block)->Empty(0, sizeof(IntPtr));
				Module1.delete(Block);
			}
		}
		Block = NewBlock;
	}

	public void Dispose() { Reset(null); }
}

internal sealed class ObjectSetPointer : NativeBlockPointer<ObjectSet> { public ObjectSetPointer() : base(false) { } }

internal sealed class PackageArrayPointer : NativeBlockPointer<PackageArray> { public PackageArrayPointer() : base(false) { } }

internal sealed class ClassArrayPointer : NativeBlockPointer<ClassArray> { public ClassArrayPointer() : base(false) { } }

internal sealed class BrowserTypeArrayPointer : NativeBlockPointer<BrowserTypeArray> { public BrowserTypeArrayPointer() : base(false) { } }

internal sealed class AssetNameSetPointer : NativeBlockPointer<AssetNameSet> { public AssetNameSetPointer() : base(true) { } }

internal sealed class LoadedAssetNameSetPointer : NativeBlockPointer<LoadedAssetNameSet> { public LoadedAssetNameSetPointer() : base(true) { } }

internal sealed class BrowsableTypeToClassMapPointer : NativeBlockPointer<BrowsableTypeToClassMap> { public BrowsableTypeToClassMapPointer() : base(true) { } }

internal sealed class ClassToBrowsableTypeMapPointer : NativeBlockPointer<ClassToBrowsableTypeMap> { public ClassToBrowsableTypeMapPointer() : base(true) { } }

// Owns one managed object, disposing it (when it is disposable) on reset.
internal sealed class Disposable<T> : IDisposable where T : class
{
	private T Value;

	public Disposable() { }

	// Takes ownership of Other's object, leaving Other empty.
	public Disposable(Disposable<T> Other) { Value = Other.release(); }

	public T get() { return Value; }

	public void reset(T NewValue)
	{
		if (Value != NewValue)
		{
			(Value as IDisposable)?.Dispose();
		}
		Value = NewValue;
	}

	// Gives up ownership of the object and returns it.
	public T release()
	{
		T Released = Value;
		Value = null;
		return Released;
	}

	public void Dispose() { reset(null); }
}
