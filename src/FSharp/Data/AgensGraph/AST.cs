/*
 * Defines seven expression and statement node types that nest through the AstNode interface to
 * form a tree. Each holds its parts in hidden fields, exposes them through read-only properties,
 * and gives structural equality and hashing over every field, so two separately built trees with
 * equal parts compare equal. AssignmentStmt, FunctionCall, BinaryExpr, UnaryExpr and RecordExpr
 * render themselves by handing a matching printer from AgensGraphHelpers.CypherPrinter to
 * Helper.stringBuilder.Delay. TupleExpr and PatternExpr write their element lists directly with a
 * comma separator. ToString produces F# "%+A" structured text for debugging, which is separate
 * from what Print writes.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace FSharp.Data.AgensGraph {
  /// <summary>
  /// Record of an assignment operator, a target node and a value node; the CompilationMapping
  /// attributes let F# reflection and printing treat it as a record whose field order is Operator,
  /// Assignee, Expression.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class AssignmentStmt : IEquatable<AssignmentStmt>, IStructuralEquatable, AstNode {
    /// <summary>
    /// Backing fields are hidden from the debugger, so only the public properties show when
    /// inspecting a node.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal AssignmentOperator OpKind;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal AstNode AssigneeNode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal AstNode ValueNode;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public AssignmentOperator Operator { get { return this.OpKind; } }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public AstNode Assignee { get { return this.AssigneeNode; } }
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public AstNode Expression { get { return this.ValueNode; } }
    /// <summary>
    /// Stores the three parts as given with no null checks, so a null assignee or expression is
    /// kept and later reaches equality, hashing and printing.
    /// </summary>
    public AssignmentStmt(AssignmentOperator @operator, AstNode assignee, AstNode expression) {
      this.OpKind = @operator;
      this.AssigneeNode = assignee;
      this.ValueNode = expression;
    }
    /// <summary>
    /// Uses F# structured formatting of the whole record, including nested nodes, rather than the
    /// printer used by AstNode.Print.
    /// </summary>
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<AssignmentStmt,string>>((PrintfFormat<FSharpFunc<AssignmentStmt,string>,Unit,string,string,AssignmentStmt>)(new PrintfFormat<FSharpFunc<AssignmentStmt,string>,Unit,string,string,AssignmentStmt>("%+A"))).Invoke(this);
    }
    /// <summary>
    /// Folds the three field hashes into one accumulator, starting from 0. Each step adds the same
    /// constant to the field hash plus the accumulator shifted left 6 and arithmetically right 2.
    /// Arithmetic wraps in C#'s default unchecked context rather than throwing.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if ((object)this == null) {
        return 0;
      }
      else {
        int num = 0;
        // Fields are folded in reverse declaration order (value, then assignee, then operator);
        // because each step mixes the previous accumulator, the result depends on position as well
        // as content.
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this.ValueNode) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this.AssigneeNode) + ((num << 6) + (num >> 2)));
        // The operator is hashed through its own comparer-aware GetHashCode, so it must implement
        // that overload as the other AstNode fields do.
        num = -1640531527 + (this.OpKind.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        return num;
      }
    }
    /// <summary>
    /// Uses F#'s generic equality comparer, so the hash follows the same structural rules as the
    /// comparer-based Equals overload.
    /// </summary>
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Returns false for null or for any object that is not an AssignmentStmt; otherwise it
    /// compares operator, assignee and expression in that order with the given comparer, stopping
    /// at the first mismatch.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else {
        AssignmentStmt o1 = obj as AssignmentStmt;
        if ((object)o1 != null)
          return this.OpKind.Equals(o1.OpKind, comp) ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this.AssigneeNode, o1.AssigneeNode) ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this.ValueNode, o1.ValueNode) : false : false;
        else
          return false;
      }
    }
    /// <summary>
    /// Passes the target builder and options unchanged into an AssignmentPrinter, then invokes the
    /// resulting printer's item on the same builder so the text is appended there.
    /// </summary>
    void AstNode.Print(System.Text.StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options) {
      SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.AssignmentPrinter(this, builder, options));
      printer.item.Invoke(builder);
    }
    /// <summary>
    /// Typed equality used by the Equals(object) override. It takes no comparer and compares the
    /// child nodes with F# equivalence-relation equality, checking fields in the same order as the
    /// comparer overload.
    /// </summary>
    public bool Equals(AssignmentStmt obj) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else
        return (object)obj != null ? this.OpKind.Equals(obj.OpKind) ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this.AssigneeNode, obj.AssigneeNode) ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this.ValueNode, obj.ValueNode) : false : false : false;
    }
    /// <summary>
    /// Any non-AssignmentStmt argument, including null, yields false before field comparison
    /// starts.
    /// </summary>
    public sealed override bool Equals(object obj) {
      AssignmentStmt obj1 = obj as AssignmentStmt;
      if ((object)obj1 != null)
        return this.Equals(obj1);
      else
        return false;
    }
  }

  /// <summary>
  /// Record of a function name and an ordered F# list of argument nodes; argument order is
  /// significant for equality and hashing.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class FunctionCall : IEquatable<FunctionCall>, IStructuralEquatable, AstNode {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string CalleeName;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<AstNode> ArgumentList;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public string FunctionName { get { return this.CalleeName; } }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public FSharpList<AstNode> Parameters { get { return this.ArgumentList; } }
    /// <summary>
    /// The name and list are stored as given. An empty list is a call with no arguments, and a null
    /// name is allowed here.
    /// </summary>
    public FunctionCall(string functionName, FSharpList<AstNode> parameters) {
      this.CalleeName = functionName;
      this.ArgumentList = parameters;
    }
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FunctionCall,string>>((PrintfFormat<FSharpFunc<FunctionCall,string>,Unit,string,string,FunctionCall>)(new PrintfFormat<FSharpFunc<FunctionCall,string>,Unit,string,string,FunctionCall>("%+A"))).Invoke(this);
    }
    /// <summary>
    /// Hashes the argument list first and the name second, mixing them the same way as the other
    /// node types. For example, starting from 0, the first step yields the constant plus the list
    /// hash.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if ((object)this == null) {
        return 0;
      }
      else {
        int num = 0;
        // The list's own comparer-aware hash is called directly, so Parameters must be non-null
        // for hashing to succeed.
        num = -1640531527 + (this.ArgumentList.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        // The name's hash uses the string's own GetHashCode and ignores the supplied comparer; a
        // null name contributes 0.
        num = -1640531527 + (((object) this.CalleeName != null ? this.CalleeName.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
        return num;
      }
    }
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Names are compared with string.Equals, which is ordinal and case-sensitive and treats two
    /// null names as equal. Only matching names go on to the element-by-element list comparison.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else {
        FunctionCall o1 = obj as FunctionCall;
        if ((object)o1 != null)
          return string.Equals(this.CalleeName, o1.CalleeName) ? this.ArgumentList.Equals(o1.ArgumentList, comp) : false;
        else
          return false;
      }
    }
    /// <summary>
    /// Rendering is delegated to a FunctionCallPrinter built over this node, the builder and the
    /// options, and then written into the builder.
    /// </summary>
    void AstNode.Print(System.Text.StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options) {
      SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.FunctionCallPrinter(this, builder, options));
      printer.item.Invoke(builder);
    }
    /// <summary>
    /// Matches the comparer overload: name first, then the argument lists compared with F#
    /// equivalence-relation equality.
    /// </summary>
    public bool Equals(FunctionCall obj) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else
        return (object)obj != null ? string.Equals(this.CalleeName, obj.CalleeName) ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<AstNode>>(this.ArgumentList, obj.ArgumentList) : false : false;
    }
    public sealed override bool Equals(object obj) {
      FunctionCall obj1 = obj as FunctionCall;
      if ((object)obj1 != null)
        return this.Equals(obj1);
      else
        return false;
    }
  }

  /// <summary>
  /// Record of a left operand, a right operand and a binary operator; operand order matters, so (a
  /// op b) and (b op a) are distinct values.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class BinaryExpr : IEquatable<BinaryExpr>, IStructuralEquatable, AstNode {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal AstNode LhsNode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal AstNode RhsNode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal BinaryOperator BinOp;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public AstNode Left { get { return this.LhsNode; } }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public AstNode Right { get { return this.RhsNode; } }
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public BinaryOperator Operator { get { return this.BinOp; } }
    /// <summary>
    /// Takes operands before the operator, unlike UnaryExpr and AssignmentStmt, which take the
    /// operator first.
    /// </summary>
    public BinaryExpr(AstNode left, AstNode right, BinaryOperator @operator) {
      this.LhsNode = left;
      this.RhsNode = right;
      this.BinOp = @operator;
    }
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BinaryExpr,string>>((PrintfFormat<FSharpFunc<BinaryExpr,string>,Unit,string,string,BinaryExpr>)(new PrintfFormat<FSharpFunc<BinaryExpr,string>,Unit,string,string,BinaryExpr>("%+A"))).Invoke(this);
    }
    /// <summary>
    /// Folds operator, right and left into the accumulator in that order, which is the reverse of
    /// the field order. Swapping the operands usually changes the hash because each operand enters
    /// at a different step.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if ((object)this == null) {
        return 0;
      }
      else {
        int num = 0;
        // The first step starts from an accumulator of 0, so it contributes only the constant plus
        // the operator's hash.
        num = -1640531527 + (this.BinOp.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this.RhsNode) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this.LhsNode) + ((num << 6) + (num >> 2)));
        return num;
      }
    }
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// For null or another type the result is false. Otherwise it compares left, then right, then
    /// the operator with the given comparer, so a left-side mismatch skips the other checks.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else {
        BinaryExpr o1 = obj as BinaryExpr;
        if ((object)o1 != null)
          return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this.LhsNode, o1.LhsNode) ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this.RhsNode, o1.RhsNode) ? this.BinOp.Equals(o1.BinOp, comp) : false : false;
        else
          return false;
      }
    }
    /// <summary>
    /// Delegates rendering to BinaryExprPrinter with this node, the target builder and the options.
    /// </summary>
    void AstNode.Print(System.Text.StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options) {
      SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.BinaryExprPrinter(this, builder, options));
      printer.item.Invoke(builder);
    }
    /// <summary>
    /// Typed equality with the same field order as the comparer overload, using F#
    /// equivalence-relation equality for both operand nodes.
    /// </summary>
    public bool Equals(BinaryExpr obj) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else
        return (object)obj != null ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this.LhsNode, obj.LhsNode) ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this.RhsNode, obj.RhsNode) ? this.BinOp.Equals(obj.BinOp) : false : false : false;
    }
    public sealed override bool Equals(object obj) {
      BinaryExpr obj1 = obj as BinaryExpr;
      if ((object)obj1 != null)
        return this.Equals(obj1);
      else
        return false;
    }
  }

  /// <summary>
  /// Record pairing a unary operator with the single node it applies to.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class UnaryExpr : IEquatable<UnaryExpr>, IStructuralEquatable, AstNode {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal UnaryOperator UnOp;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal AstNode OperandNode;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public UnaryOperator Operator { get { return this.UnOp; } }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public AstNode Node { get { return this.OperandNode; } }
    /// <summary>
    /// Both values are stored unchecked; a null operand is kept.
    /// </summary>
    public UnaryExpr(UnaryOperator @operator, AstNode node) {
      this.UnOp = @operator;
      this.OperandNode = node;
    }
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<UnaryExpr,string>>((PrintfFormat<FSharpFunc<UnaryExpr,string>,Unit,string,string,UnaryExpr>)(new PrintfFormat<FSharpFunc<UnaryExpr,string>,Unit,string,string,UnaryExpr>("%+A"))).Invoke(this);
    }
    /// <summary>
    /// Hashes the operand and then the operator, so the operator is mixed with the operand's
    /// accumulated value.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if ((object)this == null) {
        return 0;
      }
      else {
        int num = 0;
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this.OperandNode) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (this.UnOp.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        return num;
      }
    }
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Compares the operator first and checks the operand only when the operators match.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else {
        UnaryExpr o1 = obj as UnaryExpr;
        if ((object)o1 != null)
          return this.UnOp.Equals(o1.UnOp, comp) ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this.OperandNode, o1.OperandNode) : false;
        else
          return false;
      }
    }
    /// <summary>
    /// Delegates rendering to UnaryOperatorPrinter with this node, the builder and the options.
    /// </summary>
    void AstNode.Print(System.Text.StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options) {
      SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.UnaryOperatorPrinter(this, builder, options));
      printer.item.Invoke(builder);
    }
    /// <summary>
    /// Typed equality: operator, then operand, compared with F# equivalence-relation equality.
    /// </summary>
    public bool Equals(UnaryExpr obj) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else
        return (object)obj != null ? this.UnOp.Equals(obj.UnOp) ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this.OperandNode, obj.OperandNode) : false : false;
    }
    public sealed override bool Equals(object obj) {
      UnaryExpr obj1 = obj as UnaryExpr;
      if ((object)obj1 != null)
        return this.Equals(obj1);
      else
        return false;
    }
  }

  /// <summary>
  /// Record holding an F# map from field name to value node. Because F# maps are keyed and sorted
  /// by key, insertion order does not affect equality or hashing, and each name appears at most
  /// once.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class RecordExpr : IEquatable<RecordExpr>, IStructuralEquatable, AstNode {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpMap<string,AstNode> FieldMap;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public FSharpMap<string,AstNode> Fields { get { return this.FieldMap; } }
    /// <summary>
    /// Stores the map as given; an empty map is a record expression with no fields.
    /// </summary>
    public RecordExpr(FSharpMap<string,AstNode> fields) {
      this.FieldMap = fields;
    }
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RecordExpr,string>>((PrintfFormat<FSharpFunc<RecordExpr,string>,Unit,string,string,RecordExpr>)(new PrintfFormat<FSharpFunc<RecordExpr,string>,Unit,string,string,RecordExpr>("%+A"))).Invoke(this);
    }
    /// <summary>
    /// With a single field, the result is simply the constant plus the map's structural hash, since
    /// the accumulator starts at 0.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if ((object)this == null) {
        return 0;
      }
      else {
        int num = 0;
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<string,AstNode>>(comp, this.FieldMap) + ((num << 6) + (num >> 2)));
        return num;
      }
    }
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Two records are equal only when their maps hold the same keys with values that are equal
    /// under the supplied comparer.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else {
        RecordExpr o1 = obj as RecordExpr;
        if ((object)o1 != null)
          return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<string,AstNode>>(comp, this.FieldMap, o1.FieldMap);
        else
          return false;
      }
    }
    /// <summary>
    /// Delegates rendering to RecordExprPrinter with this node, the builder and the options.
    /// </summary>
    void AstNode.Print(System.Text.StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options) {
      SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.RecordExprPrinter(this, builder, options));
      printer.item.Invoke(builder);
    }
    /// <summary>
    /// Typed equality over the whole map using F# equivalence-relation equality.
    /// </summary>
    public bool Equals(RecordExpr obj) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else
        return (object)obj != null ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpMap<string,AstNode>>(this.FieldMap, obj.FieldMap) : false;
    }
    public sealed override bool Equals(object obj) {
      RecordExpr obj1 = obj as RecordExpr;
      if ((object)obj1 != null)
        return this.Equals(obj1);
      else
        return false;
    }
  }

  /// <summary>
  /// Record holding an ordered F# list of element nodes; element order and count both matter for
  /// equality.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class TupleExpr : IEquatable<TupleExpr>, IStructuralEquatable, AstNode {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<AstNode> ItemList;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public FSharpList<AstNode> Elements { get { return this.ItemList; } }
    /// <summary>
    /// Stores the list as given; an empty list is kept as a tuple with no elements.
    /// </summary>
    public TupleExpr(FSharpList<AstNode> elements) {
      this.ItemList = elements;
    }
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TupleExpr,string>>((PrintfFormat<FSharpFunc<TupleExpr,string>,Unit,string,string,TupleExpr>)(new PrintfFormat<FSharpFunc<TupleExpr,string>,Unit,string,string,TupleExpr>("%+A"))).Invoke(this);
    }
    /// <summary>
    /// The single-field hash is the constant plus the list's comparer-aware hash, so Elements must
    /// be non-null.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if ((object)this == null) {
        return 0;
      }
      else {
        int num = 0;
        num = -1640531527 + (this.ItemList.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        return num;
      }
    }
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Compares the element lists position by position with the supplied comparer; a non-TupleExpr
    /// argument gives false.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else {
        TupleExpr o1 = obj as TupleExpr;
        if ((object)o1 != null)
          return this.ItemList.Equals(o1.ItemList, comp);
        else
          return false;
      }
    }
    /// <summary>
    /// Writes the elements to the builder with a comma separator, passing the options down, instead
    /// of going through a CypherPrinter type.
    /// </summary>
    void AstNode.Print(System.Text.StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options) {
      Helper.printSeperatedList<AstNode>(',', builder, options, this.ItemList);
    }
    /// <summary>
    /// Typed equality over the element list with F# equivalence-relation equality.
    /// </summary>
    public bool Equals(TupleExpr obj) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else
        return (object)obj != null ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<AstNode>>(this.ItemList, obj.ItemList) : false;
    }
    public sealed override bool Equals(object obj) {
      TupleExpr obj1 = obj as TupleExpr;
      if ((object)obj1 != null)
        return this.Equals(obj1);
      else
        return false;
    }
  }

  /// <summary>
  /// Record holding an ordered F# list of pattern elements, which are a separate element type
  /// rather than AstNode children.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class PatternExpr : IEquatable<PatternExpr>, IStructuralEquatable, AstNode {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<PatternElement> PatternItems;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public FSharpList<PatternElement> Elements { get { return this.PatternItems; } }
    /// <summary>
    /// Stores the list unchecked; an empty list is kept as a pattern with no elements.
    /// </summary>
    public PatternExpr(FSharpList<PatternElement> elements) {
      this.PatternItems = elements;
    }
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PatternExpr,string>>((PrintfFormat<FSharpFunc<PatternExpr,string>,Unit,string,string,PatternExpr>)(new PrintfFormat<FSharpFunc<PatternExpr,string>,Unit,string,string,PatternExpr>("%+A"))).Invoke(this);
    }
    /// <summary>
    /// Same single-field hashing as TupleExpr, calling the list's comparer-aware hash directly, so
    /// the list must be non-null.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if ((object)this == null) {
        return 0;
      }
      else {
        int num = 0;
        num = -1640531527 + (this.PatternItems.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        return num;
      }
    }
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Compares the pattern element lists position by position with the supplied comparer.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else {
        PatternExpr o1 = obj as PatternExpr;
        if ((object)o1 != null)
          return this.PatternItems.Equals(o1.PatternItems, comp);
        else
          return false;
      }
    }
    /// <summary>
    /// Writes the pattern elements separated by commas through the same list helper that TupleExpr
    /// uses.
    /// </summary>
    void AstNode.Print(System.Text.StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options) {
      Helper.printSeperatedList<PatternElement>(',', builder, options, this.PatternItems);
    }
    /// <summary>
    /// Typed equality over the pattern element list with F# equivalence-relation equality.
    /// </summary>
    public bool Equals(PatternExpr obj) {
      if ((object)this == null) {
        return (object)obj == null;
      }
      else
        return (object)obj != null ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<PatternElement>>(this.PatternItems, obj.PatternItems) : false;
    }
    /// <summary>
    /// Non-PatternExpr arguments, including null, give false before the lists are compared.
    /// </summary>
    public sealed override bool Equals(object obj) {
      PatternExpr obj1 = obj as PatternExpr;
      if ((object)obj1 != null)
        return this.Equals(obj1);
      else
        return false;
    }
  }
}
