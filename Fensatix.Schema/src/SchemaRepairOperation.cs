// The executor names the skipped kinds through SchemaRepairOperationKind; it is the same enum.
global using SchemaRepairOperationKind = Fensatix.Schema.SchemaRepairOperation;

namespace Fensatix.Schema;

/// <summary>
/// What a repair action or step does. Member order carries no meaning: the planner sorts by its own
/// OperationOrder map.
/// </summary>
public enum SchemaRepairOperation
{
    Preserve, ReplaceTable, CreateTable, RunRepairAsset, AddColumn, AlterColumn, AddPrimaryKey, AddIndex,
    AddForeignKey, ConflictMarker, Informational, ManualReview
}

/// <summary>Outcome of one package step; Applied and PreviouslyApplied count as done on resume.</summary>
public enum SchemaRepairStepStatus { Applied, PreviouslyApplied, Skipped, Failed }

/// <summary>Where a reconciliation run stands; the journal records it after every phase.</summary>
public enum ReconciliationRunStatus
{
    Ready, NeedsAttention, StructuralPhaseApplied, CompanyApplied, ConstraintsApplied, Verified, Completed, Failed
}
